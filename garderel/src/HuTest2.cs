/*
 * Another component whose Start and Update have no body.
 */
using UnityEngine;

public class HuTest2 : MonoBehaviour {

    void Start()
    {

    }


    void Update()
    {

    }
}
