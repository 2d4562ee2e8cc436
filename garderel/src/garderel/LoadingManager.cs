/*
 * Runs a scene switch behind a loading frame. Begin subscribes OnComplete, asks SceneManager to
 * enter the scene, and shows the frame named by loadingframe, or the default frame when none is
 * set. An empty scene name simply calls done. When loading completes, autoSet finishes the switch
 * at once; otherwise the caller must call CompleteSwitch.
 */
using UnityEngine;
using System;
using System.Collections;
using Util;

namespace garderel
{
    public class LoadingManager : ISceneLoad
    {
        public static string defaultframe = "LoadingFrame";
        public static string loadingframe;
        string m_scene;
        bool m_autoSet;
        Action m_done;
        bool m_switching = false;
        float m_time;

        public void Begin(string scene, Func<GameObject, IEnumerator> prepare, bool autoSet, Action done) {
            m_scene = scene;
            m_done = done;
            if ( !string.IsNullOrEmpty(m_scene)) {
                m_switching = true;
                m_autoSet = autoSet;
                Singleton<SceneManager>.Instance.onComplete.Add(OnComplete);
                Singleton<SceneManager>.Inst().EnterMap(m_scene, prepare);
                Singleton<GuiManager>.Instance.ShowFrame(string.IsNullOrEmpty(loadingframe) ? defaultframe : loadingframe);
            } else {
                m_switching = false;
                m_done();
            }
        }

        /// <summary>
        /// Unsubscribes only when a scene was given, matching Begin.
        /// </summary>
        public void SubLeave() {
            if (!string.IsNullOrEmpty(m_scene)) {
                Singleton<SceneManager>.Instance.LeaveMap();
                Singleton<SceneManager>.Instance.onComplete.Rmv(OnComplete);
            }
        }

        void OnComplete() {
            m_switching = false;
            if (m_autoSet) {
                CompleteSwitch();
            }
        }
        
        public bool IsSwitching() {
            // Stays true until one second after CompleteSwitch, the same moment that is passed to
            // HideAtTime.
            return m_switching || Time.time < m_time;
        }

        public void CompleteSwitch() {
            m_time = Time.time + 1;
            m_done();
            (Singleton<GuiManager>.Inst().BringToTop(string.IsNullOrEmpty(loadingframe) ? defaultframe : loadingframe) as IGuiFrame).CarefullyInvoke("HideAtTime", m_time);
            // Clearing this makes a custom frame apply to one load only.
            loadingframe = null;
        }
    }
}
