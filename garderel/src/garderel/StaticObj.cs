/*
 * Static scene object whose click does nothing.
 */
using UnityEngine;
using garderel.pps;

namespace garderel
{
    public class StaticObj : IStaticObj
    {
        public override void OnClick()
        {
            return;
        }
    }
}
