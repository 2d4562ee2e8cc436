/*
 * Attaches a single untyped object, o, to a GameObject.
 */
using UnityEngine;

namespace garderel
{
    public class AttackScript : MonoBehaviour
    {
        public object o { get; set; }
    }
}
