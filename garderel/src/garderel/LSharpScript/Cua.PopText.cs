/*
 * Tracks pop-up text objects in a static list, each with an endAt time on
 * Time.realtimeSinceStartup, so expiry ignores time scale. Start clears any leftovers and stores
 * the 3D area; OnFrameUpdate and Clear return the objects to GameObjPool.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace garderel.LSharpScript
{
	internal class PopText
	{
		static Transform m_area3d;
		
		public float endAt;
		public GameObject go;
		
		static List<PopText> m_pops = new List<PopText>();
		
		public static void Start(Transform area3d)
		{
			Clear();
			
			m_area3d = area3d;
		}
		
		public static void Clear()
		{
			for(int i=m_pops.Count-1;i>=0;--i)
			{
				Singleton<GameObjPool>.Instance.DestroyObj(m_pops[i].go);
			}
			m_pops.Clear();
		}
		
		public static void OnFrameUpdate()
		{
			float t = Time.realtimeSinceStartup;
			// Iterating backwards lets RemoveAt(i) run without skipping the next entry.
			for(int i=m_pops.Count-1;i>=0;--i)
			{
				var ele = m_pops[i];
				if(t >= ele.endAt)
				{
					Singleton<GameObjPool>.Instance.DestroyObj(ele.go);
					m_pops.RemoveAt(i);
				}
			}
		}
		
		public static void DisplayHurt(IGameObj obj, string txt, Vector3 offset)
		{
			Vector3 pos = obj.transform.localToWorldMatrix.MultiplyPoint3x4(offset);
			ShowPopText(txt, pos);
		}
		
		private static void ShowPopText(string str, Vector3 position)
		{
		}
	}
}
