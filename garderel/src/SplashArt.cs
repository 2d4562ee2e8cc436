/*
 * Holds Inspector references to cyberGirl and the others array; Start and Update are empty.
 */
using UnityEngine;

public class SplashArt : MonoBehaviour
{
    public GameObject cyberGirl;
    public GameObject[] others;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
