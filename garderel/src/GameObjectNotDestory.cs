/*
 * Keeps the attached object alive across scene loads by calling DontDestroyOnLoad in Awake.
 */
using UnityEngine;

public class GameObjectNotDestory : MonoBehaviour {
    void Awake() {
        GameObject.DontDestroyOnLoad(this);
    }
}
