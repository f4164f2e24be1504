/*
 * Startup MonoBehaviour that keeps the screen awake, survives scene loads, and installs a
 * single-thread synchronization context before building the world. It registers this assembly with
 * the event system and reflects it, then adds the core scene components and starts the state
 * machine at Game_Launcher. It sets up banner and interstitial ads plus BelriniaAdsMgr, and on
 * first launch stores default prefs and opens a UI. Each frame Update pumps the context and the
 * event system, while FixedUpdate drives fixed event updates and World.UpdateLogic.
 */
using System;
using UnityEngine;

namespace TelbeBex
{
    public class App : AMonoSingleton<App>
    {
        private readonly OneThreadSynchronizationContext contex = new OneThreadSynchronizationContext();

        private void Start()
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            DontDestroyOnLoad(this.gameObject);
            Log.Info("App", $"游戏启动...{typeof (float)}");
            // Installed before World.Init, so continuations posted to it run when Update calls
            // contex.Update.
            System.Threading.SynchronizationContext.SetSynchronizationContext(contex);
            World.Init();
            Log.Info("App", $"加载程序集...");
            EventSystem.Instance.AddAssembly(AssemblyDLLType.Model, typeof (App).Assembly);
            Log.Info("App", $"开始反射程序集...");
            EventSystem.Instance.ReflectAssembly();
            // 初始化场景
            World.Scene.AddComponent<TimeComponent>();
            World.Scene.AddComponent<SceneManagerComponent>();
            World.Scene.AddComponent<AudioManagerComponent>();
            World.Scene.AddComponent<GfxManagerComponent>();
            World.Scene.AddComponent<WorldManagerComponent,GameObject>(this.gameObject);
            World.Scene.AddComponent<PlayerPrefsComponent>();
            World.Scene.AddComponent<GameStateMachineComponent, StateType>(StateType.Game_Launcher);
            
            // Written only when the key is absent, so a stored value survives later launches.
            if (!PlayerPrefs.HasKey("shengying"))
            {
                World.Scene.GetComponent<PlayerPrefsComponent>().Save("shengying", 1);
            }

            #region AD 初始化

            // Every finished ad requests a fresh interstitial through AdsClose.
            Ads.OnAdsFinished = AdsClose;
			Ads.Instance.init("ca-app-pub-0000000000000000~0000000000", "ca-app-pub-0000000000000000/0000000001",
             "ca-app-pub-0000000000000000/0000000002", "ca-app-pub-0000000000000000/0000000003");
            Ads.RequestAds(Ads.AdsType.banner);

            Ads.RequestAds(Ads.AdsType.interstitial);

            BelriniaAdsMgr.Instance.Init("1");
            BelriniaAdsMgr.Instance.OnInsertAdClosed += OnInsertAdClosed;

            #endregion
            
            // Runs once per install: the key is written before the UI opens, so later launches
            // skip it.
            if (!PlayerPrefs.HasKey("yingshi"))
            {
                PlayerPrefs.SetInt("yingshi", 11111);
            	ASingleton<UI_Manager>.Instance.Execute<UI_YSController>("Create", false);
            }
            
        }

        private void OnInsertAdClosed(object sender, EventArgs e)
        {
            Ads.Instance.bannerView.Show();
                    
        }

        private void AdsClose(Ads.AdsType _type, string argType, double argAmount)
        {
            Ads.RequestAds(Ads.AdsType.interstitial);
        }
        private void Update()
        {
            contex.Update();
            EventSystem.Instance.Update();
        }

        private void FixedUpdate()
        {
            EventSystem.Instance.FixedUpdate();
            World.UpdateLogic();
        }

        private void LateUpdate()
        {
            EventSystem.Instance.LateUpdate();
        }

        private void OnApplicationQuit()
        {
        }
        
    }
}
