/*
 * Helpers that unwrap a wrapper's hotfixScript as the requested class type, or return null when
 * the type differs. AsUI shows the frame named after the type's simple name and unwraps it the
 * same way.
 */
using UnityEngine;

namespace garderel.LSharpScript
{
	
	  
	public class T          
	{
		public static Tt As<Tt>(BehaviorWrapper script) where Tt : class
		{
			return As<Tt>(script as ILSharpWrapper);
		}
		public static Tt As<Tt>(ILSharpWrapper script) where Tt : class
		{
			return script.hotfixScript as Tt;
		}

		public static Tt AsUI<Tt>() where Tt : class
		{  
		    return As<Tt>(Singleton<GuiManager>.Instance.ShowFrame(typeof(Tt).Name));
		}
     
	}

}
