/*
 * Drives scene and helper components on new game objects through the engine loop and checks what
 * each one leaves behind: positions, scales, parents, log lines, queued analytics events, popups
 * and UI contents. ComponentTests runs components against the plain engine. SignedInComponentTests
 * first signs in as a guest, so components that reach the client's popups, news, decks and home
 * screen have data to work with. Several tests build the object inactive, assign its fields, then
 * activate it, so the component's start-up code sees those fields. Time moves only through
 * EngineLoop.Step, RunFor and RunUntil, and each log capture subscribes to Debug.LogWritten with a
 * try/finally so the handler is removed when its test ends.
 */
using System.Reflection;
using Assets.Scripts;
using Assets.Scripts.Analytics;
using Assets.Scripts.Animations;
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using UnityEngine;
using Assets.Scripts.Popups;
using Assets.Scripts.UI.Core.Carousel;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>The test and helper components a scene or the editor adds, each on an object over frames.</summary>
    public class ComponentTests : GameTest
    {
        /// <summary>
        /// Writes an instance field by name through reflection, whether it is public or not; the
        /// null-forgiving operator only silences the compiler, so a misspelt name still fails at
        /// run time with a NullReferenceException from SetValue.
        /// </summary>
        private static void SetField(object target, string name, object value)
        {
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)!.SetValue(target, value);
        }

        [Fact]
        public void TweenTestComponentsMoveTheirObjectsByTheRelativeOffsets()
        {
            Transform single = new GameObject("single").AddComponent<TestHotweenScript>().transform;
            Transform repeating = new GameObject("repeating").AddComponent<HotweenTest>().transform;
            Transform sequence = new GameObject("sequence").AddComponent<SequenceTest>().transform;

            // The three components are checked at 0.1 s, 2.2 s and 5.2 s of total run time. The
            // sequence object is first expected between x 150 and 200, then at 0, then at 200.
            EngineLoop.RunFor(0.1f);
            Assert.InRange(sequence.localPosition.x, 150f, 200f);

            EngineLoop.RunFor(2.1f);
            Assert.Equal(new Vector3(100f, 100f, 0f), single.localPosition);
            Assert.Equal(0f, sequence.localPosition.x, 3);
            // The repeating tween's position is saved here so the last check can ask for at least
            // 250 more units of travel over the next 3 seconds, rather than an exact value.
            float repeated = repeating.position.x;
            Assert.True(repeated >= 200f, "x " + repeated);

            EngineLoop.RunFor(3f);
            Assert.Equal(200f, sequence.localPosition.x, 3);
            Assert.True(repeating.position.x >= repeated + 250f, "x " + repeating.position.x);
        }

        [Fact]
        public void HoTestsScaleMoveAndHideTheirTargets()
        {
            ho_scale_test scaler = new GameObject("scaler").AddComponent<ho_scale_test>();
            ho_test mover = new GameObject("mover").AddComponent<ho_test>();
            ho_only_test hider = new GameObject("hider").AddComponent<ho_only_test>();

            // A single step is enough for the hider to have deactivated Tst2 while leaving Tst1
            // active.
            EngineLoop.Step();
            Assert.False(hider.Tst2.activeSelf);
            Assert.True(hider.Tst1.activeSelf);

            EngineLoop.RunFor(2.5f);
            Assert.Equal(5f, mover.Obj1.transform.position.x, 3);
            Assert.Equal(new Vector3(1f, 1f, 0f), mover.Obj1.transform.localScale);

            // This is 5.8 seconds in total. By then the scaler's target has reached scale (0,
            // -0.5, 0), and the mover's second object has been rotated away from zero.
            EngineLoop.RunFor(3.3f);
            Assert.Equal(new Vector3(0f, -0.5f, 0f), scaler.Obj1.transform.localScale);
            Assert.NotEqual(Vector3.zero, mover.Obj2.transform.eulerAngles);
        }

        [Fact]
        public void ShowHotweenTestWalksXFromStartToEndAndHolds()
        {
            ShowHOTWeenTest walker = new GameObject("walker").AddComponent<ShowHOTWeenTest>();

            // After 1 second X is only expected near the start, within -10 to 10. After 3 seconds
            // in total it must have settled exactly on 100.
            EngineLoop.RunFor(1f);
            Assert.InRange(walker.X, -10f, 10f);

            EngineLoop.RunFor(2f);
            Assert.Equal(100f, walker.X);
        }

        [Fact]
        public void ClipPlaneTestShowsTheCamerasClipPlanes()
        {
            GameObject eye = new GameObject("eye");
            Camera camera = eye.AddComponent<Camera>();
            // The camera's clip planes are set before the probe is added, so one step shows
            // whether the probe reads the live camera values.
            camera.nearClipPlane = 0.5f;
            camera.farClipPlane = 250f;
            ClipPlaneTest probe = eye.AddComponent<ClipPlaneTest>();

            EngineLoop.Step();

            Assert.Equal(0.5f, probe.NearClipPlane);
            Assert.Equal(250f, probe.FarClipPlane);
        }

        [Fact]
        public void TestQualityLogsVSyncAndTargetFrameRate()
        {
            List<string> errors = new List<string>();
            // Only Error-level messages are kept, so the test expects exactly two, in this order:
            // the vSync count "1", then the target frame rate "45".
            Action<LogType, string> record = (type, message) => { if (type == LogType.Error) errors.Add(message); };
            Debug.LogWritten += record;
            try
            {
                // Both settings are assigned before the component exists, so whatever it logs on
                // its first step comes from these values.
                QualitySettings.vSyncCount = 1;
                Application.targetFrameRate = 45;
                new GameObject("quality").AddComponent<TestQuality>();
                EngineLoop.Step();
            }
            finally
            {
                Debug.LogWritten -= record;
            }
            Assert.Equal(new[] { "1", "45" }, errors);
        }

        [Fact]
        public void ParentModifierTestPushesThenPopsBackToTheSavedParent()
        {
            GameObject holder = new GameObject("holder");
            ParentModifierTest test = holder.AddComponent<ParentModifierTest>();
            Transform original = new GameObject("original").transform;
            // The target is reparented under a new transform and Awake is called again. The final
            // check expects a return to this transform, not to the parent the component was built
            // with.
            test.ObjectToModify.transform.SetParent(original);
            test.ObjectToModify.Awake();

            // The parent is holder at 2.1 s, none at 4.1 s, and original again at 8.1 s.
            EngineLoop.RunFor(2.1f);
            Assert.Same(holder.transform, test.ObjectToModify.transform.parent);

            EngineLoop.RunFor(2f);
            Assert.Null(test.ObjectToModify.transform.parent);

            EngineLoop.RunFor(4f);
            Assert.Same(original, test.ObjectToModify.transform.parent);
        }

        [Fact]
        public void InfinarioTestsEventReachesTheQueue()
        {
            // The analytics singleton may already hold events, so only those queued after this
            // count are searched for the test event.
            int before = Infinario.Infinario.GetInstance().QueuedEvents.Count;
            new GameObject("analytics").AddComponent<InfinarioTest>();

            EngineLoop.Step();

            Assert.Contains(Infinario.Infinario.GetInstance().QueuedEvents.Skip(before), e => e.Type == "test_event_0");
        }

        [Fact]
        public void TestSteamListsTheFriendsOnAClick()
        {
            List<string> lines = new List<string>();
            Action<LogType, string> record = (type, message) => lines.Add(message);
            new GameObject("steam").AddComponent<Assets.Scripts.Tests.TestSteam>();
            // The first step runs the component's start-up before logging is captured. The step
            // after that, with no input, must not list friends.
            EngineLoop.Step();
            Debug.LogWritten += record;
            try
            {
                EngineLoop.Step();
                Assert.DoesNotContain(lines, l => l.Contains("Friends."));
                Input.Press(KeyCode.Mouse0, true);
                EngineLoop.Step();
            }
            finally
            {
                Debug.LogWritten -= record;
            }
            // The guest test environment has no friends, so a mouse press is expected to log a
            // listing of zero.
            Assert.Contains(lines, l => l.Contains("Listing 0 Friends."));
        }

        [Fact]
        public void GatesScriptCrossFadesItsAnimatorIntoTheLoadingState()
        {
            GameObject gates = new GameObject("gates");
            Animator animator = gates.AddComponent<Animator>();
            gates.AddComponent<Assets.Scripts.Engine.GatesScript>();

            // The animator is added before the script, and the state is checked without stepping
            // the loop, so the cross-fade must be visible straight after LoadNextScene returns.
            UnitySingleton<Assets.Scripts.Engine.GatesScript>.Instance.LoadNextScene();

            Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Loading_anim"));
        }

        [Fact]
        public void SetTipOnEnableShowsOneLoadedTipOnEveryLabel()
        {
            // The strings are replaced by one tip key, so whichever tip the component picks, its
            // text is known.
            SimpleSingleton<Assets.Scripts.Localization.Strings>.Instance.OverrideStrings(new Dictionary<string, string> { { "splash_tip_1", "Scrap old cards for new ones" } });
            GameObject splash = new GameObject("splash");
            // Texts must be assigned while the object is inactive, because activating it is what
            // triggers the component to fill them.
            splash.SetActive(false);
            Assets.Scripts.Tips.SetTipOnEnable tip = splash.AddComponent<Assets.Scripts.Tips.SetTipOnEnable>();
            tip.Texts = new[] { new GameObject("tip1").AddComponent<TMPro.TextMeshProUGUI>(), new GameObject("tip2").AddComponent<TMPro.TextMeshProUGUI>() };

            splash.SetActive(true);

            Assert.All(tip.Texts, t => Assert.Equal("Scrap old cards for new ones", t.text));
        }

        [Fact]
        public void AUnitEffectSeenForTheFirstTimeIsEnabledByTheCommit()
        {
            GameUnitEffects effects = new GameObject("unit").AddComponent<GameUnitEffects>();

            // A newly activated effect is expected to be enabled only once CommitEffects runs, and
            // to be parented under the unit.
            Assets.A_A_Test_place.Script.EffectSkeleton shield = effects.ActivateUnitEffect("fx_shield");
            effects.CommitEffects();

            Assert.True(shield.IsEnabled);
            Assert.Same(effects.transform, shield.transform.parent);
        }

        [Fact]
        public void TheCameraShakeReturnsTheCameraWhenItsEffectIsDisabled()
        {
            GameObject effect = new GameObject("effect");
            shake3 shaker = effect.AddComponent<shake3>();
            Transform eye = shaker.Camera.transform;
            eye.position = new Vector3(1f, 2f, 3f);

            // Each of the three rounds starts a new shake, runs two steps and disables the effect
            // mid-motion. The camera must then still be at (1, 2, 3), so repeated interrupted
            // shakes leave no drift.
            for (int i = 0; i < 3; i++)
            {
                shaker.shake = 1f;
                effect.SetActive(true);
                EngineLoop.Step();
                EngineLoop.Step();
                effect.SetActive(false);
            }

            Assert.Equal(new Vector3(1f, 2f, 3f), eye.position);
        }
    }

    /// <summary>The test components that reach the signed-in client's popups and UI stack.</summary>
    public class SignedInComponentTests : ClientTest
    {
        private static T Shown<T>() where T : Object
        {
            // Polls for up to 5 seconds for any live object of type T. The type name becomes the
            // failure message, and the search is repeated to return the object found.
            Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<T>() != null, 5f), typeof(T).Name);
            return Object.FindObjectOfType<T>();
        }

        [Fact]
        public void TestNotificationsShowsThePrizesOrTheSalvagePopup()
        {
            SignInAsGuest();
            GameObject holder = new GameObject("notifications");
            holder.AddComponent<Assets.Scripts.Tests.TestNotifications>();
            Shown<PrizesPopup>();

            // The first holder is destroyed so the second run starts cleanly.
            Object.Destroy(holder);
            GameObject salvage = new GameObject("salvage");
            // Unity defers a component's start-up on an inactive object until activation, which
            // leaves room to set the private flag that switches the component to the salvage
            // popup.
            salvage.SetActive(false);
            Assets.Scripts.Tests.TestNotifications test = salvage.AddComponent<Assets.Scripts.Tests.TestNotifications>();
            test.GetType().GetField("_showSalvagePopup", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(test, true);
            salvage.SetActive(true);
            Shown<SalvagePopupController>();
        }

        [Fact]
        public void TestCarouselFillsTheCarouselWithNineLabelledItemsAndSelectsTheFirst()
        {
            SignInAsGuest();
            GameObject holder = new GameObject("carouselTest");
            // Everything the component needs (an item prototype with a child Text label, and a
            // carousel) is wired while it is inactive.
            holder.SetActive(false);
            Assets.Scripts.Tests.TestCarousel test = holder.AddComponent<Assets.Scripts.Tests.TestCarousel>();
            GameObject prototype = new GameObject("item", typeof(RectTransform));
            new GameObject("label", typeof(RectTransform)).AddComponent<Text>().transform.SetParent(prototype.transform, false);
            test.ContainerCarouselItemPrototype = prototype.AddComponent<ContainerCarouselItem>();
            test.CarouselScroll = new GameObject("carousel", typeof(RectTransform)).AddComponent<CarouselControl>();
            List<string> errors = new List<string>();
            // The log type is prefixed to each message, so the expected entry is the string
            // "Error" followed by the message.
            Action<LogType, string> record = (type, message) => errors.Add(type + message);
            Debug.LogWritten += record;
            try
            {
                holder.SetActive(true);
                EngineLoop.Step();
            }
            finally
            {
                Debug.LogWritten -= record;
            }

            // The carousel must hold nine items whose labels read "0" to "8", with index 0
            // selected, and the prototype itself must end up hidden.
            Assert.Equal(Enumerable.Range(0, 9).Select(i => i.ToString()), test.CarouselScroll.Items.Select(i => ((ContainerCarouselItem)i).GetComponentInChildren<Text>().text));
            Assert.Equal(0, test.CarouselScroll.SelectedIndex);
            Assert.Contains(LogType.Error + "item index changed: 0", errors);
            Assert.False(prototype.activeSelf);
        }

        [Fact]
        public void RssTesterListsTheServersNewsUnderItsContent()
        {
            SignInAsGuest();
            GameObject tester = new GameObject("rss");
            tester.SetActive(false);
            rsstester rss = tester.AddComponent<rsstester>();
            rss.Content = new GameObject("news", typeof(RectTransform));
            // Content is given an 800 by 600 size before activation, so the component lays out
            // news into a non-empty area.
            rss.Content.GetComponent<RectTransform>().sizeDelta = new Vector2(800f, 600f);
            tester.SetActive(true);

            // Waits up to 10 seconds for exactly one news row under Content, then checks the row's
            // header title and the headline text of the first feed.
            Assert.True(RunUntil(() => rss.Content.transform.childCount == 1, 10f));
            Assert.Equal("News", rss.rowNews.title);
            Assets.Scripts.Rss.RssFeed feed = rss.Content.transform.GetChild(0).GetComponent<Assets.Scripts.Rss.RssFeed>();
            Assert.Equal("Season 3 has begun: new ranks and rewards", feed.TitleText.text);
            Assert.True(rss.Content.transform.GetChild(0).gameObject.activeSelf);
        }

        [Fact]
        public void ScreenSizeCheckerSurvivesLogoutWhereOtherSingletonsGo()
        {
            SignInAsGuest();
            ScreenSizeCheckerComponent checker = new GameObject("screenSize").AddComponent<ScreenSizeCheckerComponent>();
            Assets.Scripts.Engine.GatesScript gates = new GameObject("gates").AddComponent<Assets.Scripts.Engine.GatesScript>();

            // These three clicks log the guest out. Reaching the guest login button marks the end
            // of logout.
            Player.Player.Click("_optionsButton");
            Player.Player.Click("LoginButton");
            Player.Player.Click("LoginExdendedNode");
            Assert.True(RunUntil(() => Find("GuestLoginButton") != null));

            // Unity's overloaded == reports a destroyed object as null. So gates must have been
            // destroyed by logout, while the checker survives and is still the registered
            // singleton.
            Assert.True(gates == null);
            Assert.False(checker == null);
            Assert.Same(checker, UnitySingleton<ScreenSizeCheckerComponent>.Instance);
        }

        [Fact]
        public void DeckButtonsAreTintedInTheirDecksFactionColour()
        {
            SignInAsGuest();
            Player.Player.Click("_decksButton");
            // The deck builder loads asynchronously, so the test waits up to 10 seconds for a
            // button bound to a deck.
            Assert.True(RunUntil(() => Object.FindObjectsOfType<SelectDeckButton>().Any(b => b.Deck != null), 10f), "deck builder");

            SelectDeckButton button = Object.FindObjectsOfType<SelectDeckButton>().First(b => b.Deck != null);
            Assert.NotEmpty(button.FactionColors);
            Color expected = SimpleSingleton<Assets.Scripts.Game.FactionColors>.Instance.GetFactionColor(button.Deck.Hero.Faction);
            // Every image is checked against the faction colour, which only shows a tint if that
            // colour differs from this fixed value.
            Assert.NotEqual((Color)new Color32(145, 179, 238, 255), expected);
            Assert.All(button.FactionColors, image => Assert.Equal(expected, image.color));
        }

        [Fact]
        public void PlanetObjectShowsAPlanetOfTheAvailablePlanetsOnTheHomeScreen()
        {
            SignInAsGuest();
            GameObject backdrop = new GameObject("backdrop");
            backdrop.SetActive(false);
            PlanetObject planets = backdrop.AddComponent<PlanetObject>();
            // Both planet references are cleared before activation, so any planet found afterwards
            // was created by the component itself.
            planets.CurrentPlanet = null;
            planets.CurrentStaticPlanet = null;
            backdrop.SetActive(true);

            // Searches only direct children of the backdrop for the name Unity gives an
            // instantiated copy of planet_1. It is called again after each wait, so it sees the
            // current children.
            Func<Transform> planet = () => Enumerable.Range(0, backdrop.transform.childCount).Select(backdrop.transform.GetChild).FirstOrDefault(t => t.name == "planet_1(Clone)");
            Assert.True(RunUntil(() => planet() != null, 5f));
            Assert.True(planet().gameObject.activeSelf);
            Assert.Contains(planet().gameObject, new[] { planets.CurrentPlanet, planets.CurrentStaticPlanet });
        }
    }
}
