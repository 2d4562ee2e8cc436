/*
 * Tints this object's SpriteRenderer once at start with an entry picked at random from colorList.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScreenFade : MonoBehaviour
{
    private Color32 blue = new Color32(204, 255, 255, 255);
    private List<Color32> colorList = new List<Color32>();

    private SpriteRenderer sp;

    // Start is called before the first frame update
    void Start()
    {
        colorList.Add(blue);
        sp = GetComponent<SpriteRenderer>();
        // The integer Random.Range excludes its upper bound, so with the single entry added above
        // the pick is always index 0.
        sp.color = colorList[Random.Range(0, colorList.Count)];
    }

    // Update is called once per frame
    void Update()
    {
    }
}
