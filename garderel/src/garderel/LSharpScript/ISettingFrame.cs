/*
 * Binds two abstract sliders to the stored music and sound volumes, mapping the slider range 0..1
 * to integer percents 0..100 and calling Framework.UpSet only when a stored value actually
 * changes.
 */
using UnityEngine;
using UnityEngine.UI;
using Util;
using garderel.pps;
using garderel.cfg;
using UnityEngine.SceneManagement;
using config;
using UnityEngine.Playables;
using garderel;


namespace garderel.LSharpScript
{
    /// <summary>
    /// ISettingFrame
    /// </summary>
    public abstract class ISettingFrame : ILSharpScript
    {
        public abstract Slider smusic { get; }
        public abstract Slider ssound { get; }

		public override void OnInitialize(BehaviorWrapper api)
		{
			base.OnInitialize (api);

			this.smusic.onValueChanged.AddListener (delegate(float value) {
				// For example 0.456 becomes 46; the inequality check skips UpSet when a drag stays
				// within the same percent.
				int roundValue = Mathf.RoundToInt(value * 100f);
				if ( roundValue != PrefsManager.setting.musicVolumn )
				{
					PrefsManager.setting.musicVolumn = roundValue;
					Framework.Inst ().UpSet ();
				}
			});
			this.ssound.onValueChanged.AddListener (delegate(float value) {
				int roundValue = Mathf.RoundToInt(value * 100f);
				if ( roundValue != PrefsManager.setting.soundVolumn )
				{
					PrefsManager.setting.soundVolumn = roundValue;
					Framework.Inst ().UpSet ();
				}
			});
		}

		public override void OnShow()
		{
			base.OnShow ();
			// Setting value here fires onValueChanged, but a stored 46 becomes 0.46 and rounds
			// back to 46, so no write or UpSet follows.
			this.smusic.value = PrefsManager.setting.musicVolumn * 0.01f;
			this.ssound.value = PrefsManager.setting.soundVolumn * 0.01f;
		}
    }
}
