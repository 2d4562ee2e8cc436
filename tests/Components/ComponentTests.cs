/*
 * Tests single game components one by one inside the engine harness. Each test builds its objects
 * with Make and Child and sets public fields directly, or private ones through reflection. It then
 * advances time with Run and checks positions, text, activity or render state at set moments. Time
 * checks sit a little before or after the moment a change is expected.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Components
{
    [Collection("Core")]
    public class ComponentTests : EngineTest
    {
        // Far from whatever else is in the scene, so no other collider touches these.
        static readonly Vector3 Away = new Vector3(5000, 5000, 0);

        [Fact]
        public void AutoDoorOpensWhileSomeoneIsInAndClosesAfter()
        {
            var door = Make("door", typeof(BoxCollider2D));
            door.transform.position = Away;
            door.GetComponent<BoxCollider2D>().isTrigger = true;
            var l = Child(door, "l");
            var r = Child(door, "r");
            l.transform.localPosition = new Vector3(0.96f, 0, 0);
            r.transform.localPosition = new Vector3(-0.96f, 0, 0);
            var auto = door.AddComponent<AutoDoor>();
            auto.door_l = l;
            auto.door_r = r;
            var person = Make("person", typeof(BoxCollider2D));
            person.transform.position = Away;

            Run(0.1f);
            // The person starts inside the door's trigger for 0.1 s and then moves 10 units away.
            // After 1.5 s the leaves are expected fully apart at ±3, and after another 2.5 s back
            // at their starting ±0.96.
            person.transform.position = Away + new Vector3(10, 0, 0);
            Run(1.5f);
            Near(3, l.transform.localPosition.x);
            Near(-3, r.transform.localPosition.x);
            Run(2.5f);
            Near(0.96f, l.transform.localPosition.x);
            Near(-0.96f, r.transform.localPosition.x);
        }

        [Fact]
        public void CoinAnimationCountsUpToTheNewTotal()
        {
            var go = Make("coins", typeof(RectTransform), typeof(Text));
            var anim = go.AddComponent<CoinAnimation>();
            anim.currency = go.GetComponent<Text>();
            anim.currency.text = "150";
            anim.WaitTime = 0.2f;
            anim.spaceTime = 0.1f;
            anim.ChangeCount = 5;
            // The text shows the new total 150 and the change is 50, so the count runs up from
            // 100. A 0.2 s wait plus five steps 0.1 s apart take about 0.7 s, so at 0.6 s the
            // value should sit strictly between 100 and 150, and one second later it should be
            // 150.
            anim.GoldCoinChangeShow(50);
            Run(0.6f);
            Assert.InRange(int.Parse(anim.currency.text), 101, 149);
            Run(1);
            Assert.Equal("150", anim.currency.text);
        }

        [Fact]
        public void PanelsAndSpritesShowForTheirTime()
        {
            var msg = Make("msg").AddComponent<ComMsgPlanelPlay>();
            // With no tweens to play only the timer matters: 0.5 s means still shown at 0.3 s and
            // hidden by 0.7 s.
            msg.m_animation = new DOTweenAnimation[0];
            msg.time = 0.5f;
            msg.OnPlay();
            Run(0.3f);
            Assert.True(msg.gameObject.activeSelf);
            Run(0.4f);
            Assert.False(msg.gameObject.activeSelf);

            var close = Make("close");
            var play = Make("sprite", typeof(SpriteRenderer)).AddComponent<PlayGame>();
            play.m_Sprite = play.GetComponent<SpriteRenderer>();
            play.CloseGo = close;
            play.Speed = 2;
            play.WaitTime = 0.5f;
            close.SetActive(false);
            // ShowPlayTheGame shows CloseGo at once and starts the sprite clear. At Speed 2 it is
            // expected to be opaque by 0.6 s. A further 1.5 s, past the 0.5 s wait, is expected to
            // leave it clear again with CloseGo hidden.
            play.ShowPlayTheGame(null);
            Assert.True(close.activeSelf);
            Assert.Equal(0, play.m_Sprite.color.a);
            Run(0.6f);
            Assert.True(play.m_Sprite.color.a >= 0.99f);
            Run(1.5f);
            Assert.False(close.activeSelf);
            Assert.True(play.m_Sprite.color.a <= 0);

            var fade = Make("fade", typeof(SpriteRenderer));
            fade.AddComponent<ScreenFade>();
            Run(0.05f);
            Assert.Equal(new Color32(204, 255, 255, 255), (Color32)fade.GetComponent<SpriteRenderer>().color);

            var debug = Make("debug", typeof(RectTransform), typeof(Text));
            debug.AddComponent<DebugWindow>().fpsText = debug.GetComponent<Text>();
            // The static debug call is expected to reach the instance's fpsText.
            DebugWindow.debug("60 fps");
            Assert.Equal("60 fps", debug.GetComponent<Text>().text);
        }

        [Fact]
        public void OffsetAnimationShowsItsAnimatorsOneByOne()
        {
            var go = Make("offset");
            var a = Child(go, "a", typeof(Animator));
            var b = Child(go, "b", typeof(Animator));
            var offset = go.AddComponent<OffsetAnimation>();
            offset.startDelay = 0.3f;
            offset.delay = 0.5f;
            // Animator children are expected hidden at first. With startDelay 0.3 and delay 0.5, a
            // should appear near 0.3 s and b near 0.8 s. The checks at 0.1, 0.5 and 1.1 s fall
            // between those moments.
            Run(0.1f);
            Assert.False(a.activeSelf);
            Assert.False(b.activeSelf);
            Run(0.4f);
            Assert.True(a.activeSelf);
            Assert.False(b.activeSelf);
            Run(0.6f);
            Assert.True(b.activeSelf);
            Assert.True(b.GetComponent<Animator>().enabled);
        }

        [Fact]
        public void LightningSplitsItsLineUntilTheOffsetIsBelowDetail()
        {
            var go = Make("bolt", typeof(LineRenderer));
            var bolt = go.AddComponent<Lightning>();
            bolt.start = Child(go, "start").transform;
            bolt.end = Child(go, "end").transform;
            bolt.end.position = new Vector3(30, 0, 0);
            Run(0.05f);
            // 17 points are 16 segments, four halvings of the 30-unit line at the default detail.
            // At detail 4 only two halvings remain, giving 4 segments and 5 points, and
            // ForceUpdate rebuilds them without waiting for a frame.
            Assert.Equal(17, go.GetComponent<LineRenderer>().positionCount);
            bolt.detail = 4;
            bolt.ForceUpdate();
            Assert.Equal(5, go.GetComponent<LineRenderer>().positionCount);
        }

        [Fact]
        public void PrefabLightmapAppliesItsBakedMaps()
        {
            var before = LightmapSettings.lightmaps;
            Undo(() => LightmapSettings.lightmaps = before);
            var go = Make("baked");
            // The object stays inactive until its private fields are filled through reflection, so
            // the maps are applied only when it is activated.
            go.SetActive(false);
            var mesh = Child(go, "mesh", typeof(MeshRenderer)).GetComponent<MeshRenderer>();
            var baked = go.AddComponent<PrefabLightmap>();
            var infoType = typeof(PrefabLightmap).GetNestedType("RendererInfo", BindingFlags.NonPublic);
            var info = Activator.CreateInstance(infoType);
            infoType.GetField("renderer").SetValue(info, mesh);
            infoType.GetField("lightmapIndex").SetValue(info, 1);
            infoType.GetField("lightmapOffsetScale").SetValue(info, new Vector4(0.5f, 0.5f, 0, 0.5f));
            var infos = Array.CreateInstance(infoType, 1);
            infos.SetValue(info, 0);
            var colors = new[] { new Texture2D(1, 1), new Texture2D(1, 1) };
            void Set(string field, object value) => typeof(PrefabLightmap).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(baked, value);
            Set("m_RendererInfo", infos);
            Set("m_LightmapColors", colors);
            Set("m_LightmapDirs", new Texture2D[2]);

            go.SetActive(true);
            // Lightmap index 1 is expected to select the second color texture and to pass, with
            // the offset and scale, to the renderer.
            Assert.Equal(2, LightmapSettings.lightmaps.Length);
            Assert.Same(colors[1], LightmapSettings.lightmaps[1].lightmapColor);
            Assert.Equal(1, mesh.lightmapIndex);
            Assert.Equal(new Vector4(0.5f, 0.5f, 0, 0.5f), mesh.lightmapScaleOffset);
        }

        [Fact]
        public void SkinAnimationPlaysItsClipsAndIdleShows()
        {
            var go = Make("skin");
            Child(Child(go, "arm"), "hand");
            var anim = go.AddComponent<Animation>();
            anim.clips = new[] { new AnimationClip { name = "show", length = 1 }, new AnimationClip { name = "idle", length = 2 } };
            var skin = new SkinAnimation();
            skin.Initialize(go.transform);
            Assert.Equal(1, skin.GetAnimationLength("@show"));
            Assert.True(skin.Play("@idle"));
            Assert.True(skin.IsPlaying("@idle"));
            // "run" names no clip, so Play is expected to refuse it.
            Assert.False(skin.Play("run"));
            Assert.Equal("hand", skin.GetBone("hand").name);

            // show lasts 1 s, so it still plays at 0.4 s and idle has taken over by 0.9 s. By 1.4
            // s show is expected to have come round again.
            skin.IdleShow("@show", "@idle", 0.4f, 0.4f);
            Assert.True(skin.IsPlaying("@show"));
            Run(0.4f);
            Assert.True(skin.IsPlaying("@show"));
            Run(0.5f);
            Assert.True(skin.IsPlaying("@idle"));
            Run(0.5f);
            Assert.True(skin.IsPlaying("@show"));
            skin.Stop();
            Assert.False(skin.IsPlaying("@show"));
        }

        [Fact]
        public void SplineComponentsFollowTheirSpline()
        {
            var spline = Make("spline").AddComponent<Spline>();
            Child(spline.gameObject, "p0");
            // The spline runs straight from the origin to x 10, so an offset of 0.1 of it is 1
            // unit. The target at (3, 5) lies closest to x 3, which puts the follower at x 4, y 0.
            Child(spline.gameObject, "p1").transform.position = new Vector3(10, 0, 0);
            var target = Make("target");
            target.transform.position = new Vector3(3, 5, 0);
            var follower = Make("follower").AddComponent<SplineAnimatorClosestPoint>();
            follower.spline = spline;
            follower.target = target.transform;
            follower.offset = 0.1f;
            Run(0.05f);
            Near(4, follower.transform.position.x);
            Near(0, follower.transform.position.y);

            target.transform.position = new Vector3(9, 0, 0);
            // Near x 9 with offset 0.3 the follower reaches 1.2 of the spline. Clamped, that is x
            // 10; Loop wraps it to 0.2, which is x 2; PingPong reflects it to 0.8, which is x 8.
            follower.offset = 0.3f;
            Run(0.05f);
            Near(10, follower.transform.position.x);
            follower.wMode = WrapMode.Loop;
            Run(0.05f);
            Near(2, follower.transform.position.x);
            follower.wMode = WrapMode.PingPong;
            Run(0.05f);
            Near(8, follower.transform.position.x);

            var body = Make("body", typeof(Rigidbody));
            body.transform.position = new Vector3(5, -2, 0);
            // The body starts 2 units below the spline. The simulator is expected to turn off
            // gravity and draw it up toward the spline without moving it sideways.
            body.AddComponent<SplineGravitySimulator>().spline = spline;
            Run(0.5f);
            Assert.False(body.GetComponent<Rigidbody>().useGravity);
            Assert.True(body.transform.position.y > -1.99f);
            Near(5, body.transform.position.x);
        }

        [Fact]
        public void SortScriptRestacksEachLayerFromItsLowestOrder()
        {
            var go = Make("sorted");
            SpriteRenderer Sprite(int layer, int order)
            {
                var r = Child(go, "sprite", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
                r.sortingLayerID = layer;
                r.sortingOrder = order;
                return r;
            }
            // Two sprites share layer 0 at orders -2 and 3, and one sits alone on layer 7.
            // RelocateLayer(2, 100) is expected to give 140, 145 and 144, keeping the gap of 5
            // within layer 0.
            var sprites = new[] { Sprite(0, -2), Sprite(0, 3), Sprite(7, 4) };
            go.AddComponent<garderel.SortScript>().RelocateLayer(2, 100);
            Assert.Equal(new[] { 140, 145, 144 }, Array.ConvertAll(sprites, r => r.sortingOrder));
        }

        [Fact]
        public void ABConfigFiltersAndMapsAssets()
        {
            Assert.True(ABConfig.IsIgnoreAsset("Assets/Code/a.cs"));
            Assert.False(ABConfig.IsIgnoreAsset("Assets/Ui/a.prefab"));
            // The static IsIgnoreFile check is expected to use the list given to this new instance
            // and to match names without regard to case.
            new ABConfig { ignoreFiles = new[] { "Thumbs.db" } };
            Assert.True(ABConfig.IsIgnoreFile("Assets/Ui/THUMBS.DB"));
            var map = new Dictionary<string, string>();
            ABConfig.AddResMappings(map, "Assets/Ui/Login.prefab", "ui/login", "ui/");
            // Of the two mappings only one entry is expected, and its value is "login".
            ABConfig.AddResMappings(map, "Assets/Art/login.png", "art/login", null);
            Assert.Equal("login", Assert.Single(map).Value);
        }

        [Fact]
        public void GridPathGoesAroundTheCollidersOfTheMap()
        {
            var map = new CreateMap(4, 4, 0.5f);
            var root = Make("map");
            var wall = Child(root, "wall", typeof(BoxCollider2D));
            wall.transform.localPosition = new Vector3(0.5f, 0, 0);
            wall.GetComponent<BoxCollider2D>().size = new Vector2(0.4f, 2.4f);
            map.InitMap(root.transform, 0);

            var path = new List<Vector2>();
            Assert.True(map.SearchPath(new Vector2(-1, 0), new Vector2(1.5f, 0), path));
            // The wall's cells run from x 0.5 to 1 and y -1 to 1.5, the map's top: 11 steps round below it.
            Assert.Equal(12, path.Count);
            Assert.Equal(new Vector2(-1, 0), path[0]);
            Assert.Equal(new Vector2(1.5f, 0), path[11]);
            Assert.DoesNotContain(path, p => p.x >= 0.5f && p.x <= 1 && p.y >= -1);
            // Every step is one 0.5 cell long, so the path moves only straight between
            // neighbouring cells, never diagonally.
            for (int i = 1; i < path.Count; i++) Near(0.5f, (path[i] - path[i - 1]).magnitude);
            // A target inside the wall is expected to fail, and the list still holds 12 points, so
            // a failed search does not clear it.
            Assert.False(map.SearchPath(new Vector2(-1, 0), new Vector2(0.5f, 0), path));
            Assert.Equal(12, path.Count);
        }
    }
}
