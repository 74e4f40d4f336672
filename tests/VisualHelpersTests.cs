/*
 * Checks the visual helper components by adding each one to a new GameObject, advancing the engine
 * loop by set amounts of time, and then reading the scale, texture offset, material colour, or
 * whether objects still exist. Each test relies on the component's defaults for every field it
 * does not set.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The visual helpers that sit on effect and card prefabs, each on an active object over frames.</summary>
    public class VisualHelpersTests : EngineTest
    {
        [Fact]
        public void TweenHelperScalesItsTargetOnceTheDelayHasPassed()
        {
            // With default settings the target keeps scale one at 1.5 seconds and has scale (0,
            // -0.5, 0) by 4 seconds in total.
            ho_scale1 helper = new GameObject("effect").AddComponent<ho_scale1>();

            EngineLoop.RunFor(1.5f);
            Assert.Equal(Vector3.one, helper.Obj1.transform.localScale);

            EngineLoop.RunFor(2.5f);
            Assert.Equal(new Vector3(0f, -0.5f, 0f), helper.Obj1.transform.localScale);
        }

        [Fact]
        public void TextureOffsetScrollsWithTimeAndStopsAtTheEndWhenNotLooping()
        {
            GameObject sky = new GameObject("sky");
            Material material = sky.AddComponent<MeshRenderer>().material;
            UVtextureMov mover = sky.AddComponent<UVtextureMov>();
            // With looping off and an end offset of 0.2, V stops at 0.2 while U keeps scrolling,
            // reaching about 0.5 after one second.
            mover.IsLoopV = false;
            mover.endOffsetV = 0.2f;

            EngineLoop.RunFor(1f);

            Vector2 offset = material.GetTextureOffset("_MainTex");
            Assert.InRange(offset.x, 0.45f, 0.55f);
            Assert.Equal(0.2f, offset.y, 3);
        }

        [Fact]
        public void WaveBlendsItsRendererFromTheFirstMaterialToTheSecond()
        {
            GameObject wave = new GameObject("wave");
            Renderer renderer = wave.AddComponent<MeshRenderer>();
            WaveScript script = wave.AddComponent<WaveScript>();
            // With a 1 second lifetime starting from black, the red channel is between 0.4 and 0.6
            // at the halfway point.
            script.LifeTime = 1f;
            script.material1.color = Color.black;

            EngineLoop.RunFor(0.5f);
            Assert.InRange(renderer.material.color.r, 0.4f, 0.6f);
        }

        [Fact]
        public void FadeRaisesAlphaAfterTheDelayThenDestroysTheObject()
        {
            GameObject glow = new GameObject("glow");
            Material material = glow.AddComponent<MeshRenderer>().material;
            glow.AddComponent<EX_FadeInOutScript>();

            // Alpha is near one half at 6 seconds; by 11.5 seconds the object is destroyed, which
            // Unity's == null comparison reports.
            EngineLoop.RunFor(6f);
            Assert.InRange(material.GetColor("_TintColor").a, 0.4f, 0.6f);

            EngineLoop.RunFor(5.5f);
            Assert.True(glow == null);
        }

        [Fact]
        public void SpawnerClonesAtTheSpawnPointAndDestroysEachCloneAfterItsTime()
        {
            GameObject holder = new GameObject("holder");
            GameObject spawner = new GameObject("spawner");
            spawner.transform.SetParent(holder.transform);
            InstDestThis helper = spawner.AddComponent<InstDestThis>();
            helper.PointSpawn.transform.position = new Vector3(3f, 0f, 0f);

            // By 1.2 seconds a clone exists under the spawner's parent at the spawn point; one
            // second later that clone is gone and another one exists.
            EngineLoop.RunFor(1.2f);
            GameObject first = GameObject.Find("OneObj(Clone)");
            Assert.NotNull(first);
            Assert.Same(holder.transform, first.transform.parent);
            Assert.Equal(new Vector3(3f, 0f, 0f), first.transform.position);

            EngineLoop.RunFor(1f);
            Assert.True(first == null);
            Assert.NotNull(GameObject.Find("OneObj(Clone)"));
        }
    }
}
