/*
 * Exercises the core pieces with xUnit: the Messenger event table, the AppState singleton over a
 * scene load, language change, settings read from file, the wait helper, deep child lookup, JSON
 * save and load, free-content saving and the parental gate. Each test calls Host.Reset first.
 * Tests that use Messenger also clear its static eventTable, because both outlive a single test in
 * the shared Engine collection.
 */
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The game's core: event bus, singletons, app state, settings, helpers, saved data, parental gate.
    /// </summary>
    [Collection("Engine")]
    public class CoreTests
    {
        [Fact]
        public void MessengerCallsListenersUntilRemoved()
        {
            Host.Reset();
            // eventTable is static and shared by all tests, so it is emptied first; that way the
            // ContainsKey check below sees only this test's key.
            Messenger.eventTable.Clear();
            int sum = 0;
            Callback<int, int> add = (a, b) => sum += a + b;
            Messenger.AddListener("test_sum", add);

            Messenger.Broadcast("test_sum", 2, 3);
            Assert.Equal(5, sum);

            Messenger.RemoveListener("test_sum", add);
            // Removing the last listener for a key deletes the key itself rather than leaving an
            // empty entry.
            Assert.False(Messenger.eventTable.ContainsKey("test_sum"));
            Messenger.Broadcast("test_sum", 2, 3);
            Assert.Equal(5, sum);
        }

        [Fact]
        public void MessengerBroadcastWithoutListenerDoesNothing()
        {
            Host.Reset();
            Messenger.eventTable.Clear();

            // Broadcasting to a key nobody listens on, with no arguments or with four, must
            // neither throw nor add an entry to the table.
            Messenger.Broadcast("nobody");
            Messenger.Broadcast("nobody", true, "a", false, "b");

            Assert.Empty(Messenger.eventTable);
        }

        [Fact]
        public void SingletonIsMadeOnceAndKeptAcrossSceneLoad()
        {
            Host.Reset();
            var app = FreshAppState();
            Assert.Same(app, AppState.instance);
            // The next scene holds its own AppState, as a scene placing one would.
            Host.RegisterScene(1, () => new GameObject("SceneAppState", typeof(AppState)));

            // Scene 1 is registered to build a second AppState. Two Host steps let the load finish
            // and that AppState start, after which the original is still alive and still the
            // instance, and only one AppState exists.
            app.LoadScene(1);
            Host.Step();
            Host.Step();

            Assert.Equal(new[] { 1 }, Host.LoadedScenes);
            Assert.True(app);
            Assert.Same(app, AppState.instance);
            Assert.Single(Object.FindObjectsOfType<AppState>());
        }

        [Fact]
        public void LanguageChangeReachesEventAndLangUIListeners()
        {
            Host.Reset();
            Messenger.eventTable.Clear();
            var app = FreshAppState();
            int changes = 0;
            var heard = CyreDorUILang.none;
            // Counting the raises and reading the Messenger payload shows that the two assignments
            // below yield exactly one AppLanguageChanged call and one LangUI broadcast carrying
            // ru.
            app.AppLanguageChanged += args => changes++;
            Messenger.AddListener<CyreDorUILang>("CyreDorUIViewEvent.LangUI", lang => heard = lang);

            app.currentLangStr = "ru";
            app.currentLang = CyreDorUILang.ru;

            Assert.Equal(1, changes);
            Assert.Equal(CyreDorUILang.ru, heard);
            Assert.Equal("ru", app.currentLangStr);
        }

        [Fact]
        public void AppSettingsLoadFromTheirFile()
        {
            Host.Reset();
            // The values below come from the settings file behind AppSettings.instance, so these
            // asserts pin that file's contents as the game sees them.
            var settings = AppSettings.instance;

            Assert.Equal(1, settings.scene.mainIndex);
            Assert.Equal(CyreDorUILang.en, settings.ui.defaultLang);
            Assert.Equal(CyreDorUIViewMode.InAppView, settings.iap.uiViewMode);
            Assert.Equal("PREFABS/InApp/ru/InAppUIViewControl", settings.iap.uriPrefabs[CyreDorUILang.ru]);
            foreach (var key in new[] { StringConstants.BoxesAppKey, StringConstants.SuperNumbersAppKey, StringConstants.BelderoMiniAppKey,
                StringConstants.FF2AppKey, StringConstants.DrawingABCAppKey, StringConstants.Mini123AppKey })
                Assert.NotEmpty(settings.appDomain[key].appLinks);
            Assert.Equal("com.example.boxesabc", settings.appDomain[StringConstants.BoxesAppKey].appLinks[CyreDorType.free].appId);
            Assert.Equal(0.6f, settings.effect.crossPromoBannerBackScreen.color.a, 3);
        }

        [Fact]
        public void WaitThenCallbackFiresAfterItsTime()
        {
            Host.Reset();
            var waiter = new GameObject("waiter").AddComponent<Waiter>();

            // Waiter asks for 0.5 s: at 0.4 s the callback has not run, and by 0.6 s it has, which
            // brackets the delay.
            Host.RunSeconds(0.4f);
            Assert.False(waiter.fired);
            Host.RunSeconds(0.2f);
            Assert.True(waiter.fired);
        }

        [Fact]
        public void FindChildFindsDeepChildren()
        {
            Host.Reset();
            var root = new GameObject("root");
            var middle = new GameObject("middle");
            var deep = new GameObject("deep");
            middle.transform.SetParent(root.transform);
            deep.transform.SetParent(middle.transform);

            // deep is a grandchild of root, so the search must go below direct children. The
            // extension and static call forms give the same object, and an unknown name gives
            // null.
            Assert.Same(deep, root.FindChild("deep"));
            Assert.Same(deep, MgUnityExtension.FindChild(root, "deep"));
            Assert.Null(root.FindChild("missing"));
        }

        [Fact]
        public void JsonDataIsSavedAndReadBack()
        {
            Host.Reset();
            var path = Path.Combine(Path.GetTempPath(), "core-tests-" + System.Guid.NewGuid() + ".json");

            Assert.True(new Sample(3) { title = "abc" }.SaveToFile(path, true));
            var text = File.ReadAllText(path);
            var back = Sample.CreateFromFile(path);
            File.Delete(path);

            // The private [SerializeField] field is written under its own name _count, so the data
            // goes through fields, not the count property.
            Assert.Contains("\"_count\"", text);
            Assert.Equal(3, back.count);
            Assert.Equal("abc", back.title);
            Assert.Null(Sample.CreateFromString("not json"));
        }

        [Fact]
        public void FreeContentIsNullUntilSaved()
        {
            Host.Reset();
            // A new, empty folder as persistentDataPath guarantees there is no earlier save, so
            // the first load must return null.
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "core-tests-" + System.Guid.NewGuid());

            Assert.Null(ContainerForFreeContent.LoadFromFile());
            new ContainerForFreeContent { ru = 10, en = 7 }.SaveToFile();

            Assert.Equal(10, ContainerForFreeContent.LoadFromFile().ru);
            Assert.Equal(7, ContainerForFreeContent.LoadFromFile().en);
        }

        [Fact]
        public void ParentalGatePassesTheRightAnswer()
        {
            Host.Reset();
            var app = FreshAppState();
            MonoBehaviour passed = null, rejected = null;

            // CreateUIView returns true when it opens a gate; a second call while the gate is
            // showing returns false and opens nothing.
            Assert.True(app.parentalGateSvc.CreateUIView(p => passed = p, r => rejected = r));
            var view = Object.FindObjectOfType<ParentalGateView>();
            Assert.True(app.isShowParentalGate);
            Assert.False(app.parentalGateSvc.CreateUIView(p => { }));
            // The right product is typed in, and one Host step lets the view close and destroy
            // itself.
            view.Answer(RightAnswer(view.question));
            Host.Step();

            Assert.Same(view, passed);
            Assert.Null(rejected);
            Assert.False(app.isShowParentalGate);
            Assert.Null(Object.FindObjectOfType<ParentalGateView>());
        }

        [Fact]
        public void ParentalGateRejectsAWrongAnswer()
        {
            Host.Reset();
            var app = FreshAppState();
            MonoBehaviour passed = null, rejected = null;

            app.parentalGateSvc.CreateUIView(p => passed = p, r => rejected = r);
            var view = Object.FindObjectOfType<ParentalGateView>();
            view.Answer(RightAnswer(view.question) + 1);

            Assert.Null(passed);
            // A wrong answer calls only the reject callback and also clears the showing flag.
            Assert.Same(view, rejected);
            Assert.False(app.isShowParentalGate);
        }

        /// <summary>
        /// AppState outlives Host.Reset in its static (the stand-in forgets objects without
        /// destroying them): destroy the old one so the test gets its own.
        /// </summary>
        static AppState FreshAppState()
        {
            // DestroyImmediate removes the object at once rather than at frame end, so the
            // instance read on the next line already sees it gone.
            Object.DestroyImmediate(AppState.instance.gameObject);
            return AppState.instance;
        }

        /// <summary>
        /// What the adult answers to "a × b = ?".
        /// </summary>
        static int RightAnswer(string question)
        {
            // Only the first two runs of digits count: for "7 × 8 = ?" they are 7 and 8, and the
            // answer is 56.
            var numbers = Regex.Matches(question, @"\d+");
            return int.Parse(numbers[0].Value) * int.Parse(numbers[1].Value);
        }

        class Waiter : MonoBehaviour
        {
            public bool fired;

            void Start()
            {
                StartCoroutine(MgCoroutineHelper.WaitThenCallback(0.5f, () => fired = true));
            }
        }

        class Sample : MgBaseJSONData<Sample>
        {
            [SerializeField]
            int _count;
            public string title;

            public Sample() { }
            public Sample(int count) { _count = count; }

            public int count { get { return _count; } }
        }
    }
}
