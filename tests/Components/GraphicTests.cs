/*
 * Tests of UI graphic components: UIFXSystem particles and their trails, UIFXSpriteAnim, and the
 * Gradients, GuiGeometry, RawImageUVAnim and AutoSizeFitter components that shape a graphic. Each
 * test builds its objects through Make, often inactive so the fields are set before the component
 * is enabled, then steps frames with Run and reads the vertexHelper the graphic filled. Times in
 * the assertions count Run's 50 ms frames unless another step is passed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Components
{
    [Collection("Core")]
    public class GraphicTests : EngineTest
    {
        // Particles of a fixed life of 1 s and size 10, born at the origin and flying up at 100 a second.
        UIFXSystem Fx(Action<UIFXSystem> setup)
        {
            // Kept inactive while the component is added and set up, so it is enabled only once
            // with the values below.
            var go = Make("fx", typeof(RectTransform));
            go.SetActive(false);
            var fx = go.AddComponent<UIFXSystem>();
            // Each range has equal ends, so every particle gets exactly these values.
            fx.lifeTime = new UIFXSystem.RangeFloat(1, 1);
            fx.size = new UIFXSystem.RangeFloat(10, 10);
            fx.speed = new UIFXSystem.RangeFloat(100, 100);
            fx.rotation = new UIFXSystem.RangeFloat(0, 0);
            // A zero burst angle and zero emit box start every particle at the origin moving
            // straight up.
            fx.burstAngle = 0;
            fx.boxEmit = Vector2.zero;
            setup(fx);
            go.SetActive(true);
            return fx;
        }

        [Fact]
        public void UIFXSystemEmitsParticlesAndDrawsAQuadEach()
        {
            // A burst with maxParticleCount 3 is expected to give three particles as soon as it is
            // enabled, whatever countPerSec says.
            var fx = Fx(f => { f.emitType = UIFXSystem.EmitType.Burst; f.countPerSec = 5; f.maxParticleCount = 3; });
            Assert.Equal(3, fx.particles.Count);
            Run(0.5f);
            var vh = fx.vertexHelper;
            // Three particles of four vertices each make 12; each quad is the two triangles 0,1,2
            // and 2,3,0.
            Assert.Equal(12, vh.vertices.Count);
            Assert.Equal(new[] { 0, 1, 2, 2, 3, 0 }, vh.triangles.GetRange(0, 6));
            var p = fx.particles[0];
            var half = new Vector3(p.size * p.scale, p.size * p.scale);
            Assert.True(half.x > 0);
            // Half a second at 100 a second puts a particle at y of about 50.
            Near(50, p.pos.y, 1);
            // Corners sit at pos minus and plus half, where half is size times scale on both axes;
            // vertex 2 is the top-right corner with uv (1,1).
            Assert.Equal((Vector3)p.pos - half, vh.vertices[0].position);
            Assert.Equal((Vector3)p.pos + half, vh.vertices[2].position);
            Assert.Equal(Vector2.one, vh.vertices[2].uv0);
            // Another 0.6 s makes 1.1 s, past the 1 s life, so every particle is gone and the
            // vertices are cleared.
            Run(0.6f);
            Assert.Empty(fx.particles);
            Assert.Empty(vh.vertices);

            // Steady emission at 20 a second for 0.5 s gives about 10 particles; 9 to 11 allows
            // for frame timing.
            var steady = Fx(f => f.countPerSec = 20);
            Run(0.5f);
            Assert.InRange(steady.particles.Count, 9, 11);
        }

        [Fact]
        public void UIFXTrailDrawsARibbonBehindEachParticle()
        {
            var fx = Fx(f =>
            {
                f.emitType = UIFXSystem.EmitType.Burst;
                f.countPerSec = 2;
                f.trail = new UIFXSystem.Trail { life = 1, scale = 1, accuracy = 0.1f, startColor = new Gradient(), lifeTimeGradient = new Gradient() };
                f.usetrail = true;
            });
            Run(0.3f);
            int points = 0;
            // trailers is a linked list with one trail for each particle; its points are summed
            // over all trails.
            for (var n = fx.trailers.First; n != null; n = n.Next) points += n.Value.points.Count;
            Assert.Equal(2, fx.trailers.count);
            Assert.True(points > 4);
            var vh = fx.trailscript.vertexHelper;
            // Each trail point gives two vertices; a trail has its points minus one segments, so
            // two trails give points minus two, each a quad of six indices.
            Assert.Equal(2 * points, vh.vertices.Count);
            Assert.Equal(6 * (points - 2), vh.triangles.Count);
        }

        [Fact]
        public void UIFXSpriteAnimStepsThroughItsSprites()
        {
            // The sprites differ only in size, so the image's sizeDelta shows which one is on.
            Sprite S(float size) => Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, size, size), Vector2.one * 0.5f);
            var go = Make("anim", typeof(RectTransform), typeof(Image));
            go.SetActive(false);
            var anim = go.AddComponent<UIFXSpriteAnim>();
            anim.sprites = new List<Sprite> { S(10), S(20), S(30) };
            // At 10 fps a sprite lasts 0.1 s, while the steps here are 0.06 s.
            anim.fps = 10;
            anim.autoPlay = true;
            go.SetActive(true);
            var image = go.GetComponent<Image>();

            // Two steps make 0.12 s, past the first 0.1 s, so the second sprite shows and the
            // image takes its 20 by 20 size.
            Run(0.12f, 0.06f);
            Assert.Same(anim.sprites[1], image.sprite);
            Assert.Equal(new Vector2(20, 20), image.rectTransform.sizeDelta);
            // Six more steps reach 0.48 s, past the third sprite, so the default play type stops
            // on the last one.
            Run(0.36f, 0.06f);
            Assert.False(anim.isPlaying);
            Assert.Same(anim.sprites[2], image.sprite);
            // Played again at its end, or backward from the first frame, it starts from the first frame that way.
            anim.Play();
            Run(0.12f, 0.06f);
            Assert.Same(anim.sprites[0], image.sprite);
            anim.Stop();
            anim.Play(false);
            Run(0.12f, 0.06f);
            Assert.Same(anim.sprites[2], image.sprite);

            // In a loop, eight steps of 0.06 s are 0.48 s, 4.8 frames at 10 fps, and index 4 of
            // three sprites wraps to sprite 1.
            anim.type = UIFXSpriteAnim.PlayType.Loop;
            anim.Rewind();
            Assert.Same(anim.sprites[0], image.sprite);
            Run(0.48f, 0.06f);
            Assert.True(anim.isPlaying);
            Assert.Same(anim.sprites[1], image.sprite);
        }

        [Fact]
        public void MeshEffectsAndFittersShapeTheirGraphics()
        {
            var image = Make("gradient", typeof(RectTransform), typeof(Image));
            // The gradient is expected to make vertices above y 0 white and the rest black.
            image.AddComponent<Gradients>();
            var geo = Make("geometry", typeof(RectTransform)).AddComponent<GuiGeometry>();
            geo.color = new Color(1, 0, 0);
            geo.mesh = new Mesh
            {
                vertices = new[] { Vector3.zero, new Vector3(10, 0), new Vector3(0, 10) },
                uv = new[] { Vector2.zero, new Vector2(1, 0), new Vector2(0, 1) },
                triangles = new[] { 0, 1, 2 },
            };
            // uvOffset maps u to 0.5 + 0.5u and keeps v, so uv (1,0) stays (1,0) and (0,1) becomes
            // (0.5,1).
            geo.uvOffset = new Rect(0.5f, 0, 0.5f, 1);
            var raw = Make("raw", typeof(RectTransform), typeof(RawImage));
            // The curve is a line of slope 0.5 from 0 to 1e5, so uvRect.x is expected to follow
            // Time.time × 0.5 at whatever time the test reaches.
            raw.AddComponent<garderel.ui.RawImageUVAnim>().curveX = new AnimationCurve(new Keyframe(0, 0, 0.5f, 0.5f), new Keyframe(1e5f, 5e4f, 0.5f, 0.5f));
            var target = (RectTransform)Make("target", typeof(RectTransform)).transform;
            var fit = Make("fitted", typeof(RectTransform));
            fit.SetActive(false);
            var fitter = fit.AddComponent<AutoSizeFitter>();
            fitter.target = target;
            fitter.type = (int)(AutoSizeFitter.Layout.Width | AutoSizeFitter.Layout.Height);
            fitter.append = new Vector2(20, 10);
            // The target gets its own size plus append, raised to minSize: 200 + 20 is below 300,
            // so the width is 300, and 50 + 10 gives 60.
            fitter.minSize = new Vector2(300, 0);
            ((RectTransform)fit.transform).sizeDelta = new Vector2(200, 50);
            fit.SetActive(true);
            Assert.Equal(new Vector2(300, 60), target.rect.size);
            ((RectTransform)fit.transform).sizeDelta = new Vector2(400, 50);
            // After the resize to 400, one frame later the target is 400 + 20 = 420 wide.
            Run(0.05f);

            var verts = image.GetComponent<Image>().vertexHelper.vertices;
            Assert.Equal(6, verts.Count);
            foreach (var v in verts) Assert.Equal(v.position.y > 0 ? new Color32(255, 255, 255, 255) : new Color32(0, 0, 0, 255), v.color);
            var vh = geo.vertexHelper;
            Assert.Equal(new[] { 0, 1, 2 }, vh.triangles);
            Assert.Equal(new Vector2(1, 0), vh.vertices[1].uv0);
            Assert.Equal(new Vector2(0.5f, 1), vh.vertices[2].uv0);
            Assert.Equal(new Color32(255, 0, 0, 255), vh.vertices[0].color);
            Near(Time.time * 0.5f, raw.GetComponent<RawImage>().uvRect.x);
            Assert.Equal(new Vector2(420, 60), target.rect.size);
        }
    }
}
