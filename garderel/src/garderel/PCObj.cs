/*
 * Drives the PC model at a seat. OnInitGo finds its screen, display sprite and broken overlay
 * children, and starts with the screen hidden. PlayScreen shows the screen with the first-level
 * icon of the given game item, StopScreen hides it again, and PCToGrayOrWhite switches between the
 * gray broken look and the normal white one.
 */
using UnityEngine;
using Util;
using garderel.pps;
using garderel.cfg;


namespace garderel
{
    public class PCObj : TinyObj
    {
        public Transform screen;
        public SpriteRenderer PCShow;
        public Transform screenBreak;
        public PlayGame playGameShow;

        protected override void OnInitGo(GameObject obj)
        {
            base.OnInitGo(obj);
            screen = obj.transform.Find("@screen");
            playGameShow = screen.GetComponent<PlayGame>();
            PCShow=obj.transform.Find("@diannaoShow").GetComponent<SpriteRenderer>();
            screenBreak = obj.transform.Find("@PCBroken");
            UnityHelper.Hide(screen);
        }

        public void PlayScreen(garderel.pps.EstateNotify.Item game)
        {
            UnityHelper.Show(screen);
            item it = config.ConfigTable<tab.item, int, cfg.item>.Inst().Find(game.mId);
            Sprite sp = SpritesManager.Inst().Find(it.levels[0].icon);
            // When no sprite is found, the screen stays shown but ShowPlayTheGame is not called.
            if (sp != null)
            {
                playGameShow.ShowPlayTheGame(sp);
            }
            
        }

        public void StopScreen()
        {
            UnityHelper.Hide(screen);
        }
        public void PCToGrayOrWhite(bool isBroken)// true=gray false=white
        {
            PCShow.color = isBroken ? Color.gray : Color.white;
            UnityHelper.ShowHide(screenBreak, isBroken);
        }

    }
}
