using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Heyzap;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts as a new install on a new app start: a new PlayerPrefs file, no objects, the
/// services put back, and the statics that outlive a scene (as on a device they outlive it) reset.
/// Load builds the start's scene; the engine's script errors fail the test.
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly string prefs = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid() + ".prefs");
    readonly TextWriter console = Console.Out;
    protected readonly StringWriter output = new StringWriter();
    protected readonly List<GameEventType.GameEvent> events = new List<GameEventType.GameEvent>();

    protected GameTest()
    {
        Console.SetOut(output);
        Engine.Reset();
        PlayerPrefs.FilePath = prefs;
        UnityEngine.Random.InitState(7);
        HeyzapAds.Reset();
        NoodleNewsClient.Reset();
        UnityPurchasing.Reset();
        Environment.SetEnvironmentVariable("DEVICE_RATING", null);
        SetStatic(typeof(GameManager), "tutorialMode", true);
        SetStatic(typeof(AdManager), "firstStart", false);
        SetStatic(typeof(AdManager), "heyZapInit", false);
        SetStatic(typeof(AdManager), "sessionGameplayTimeSeconds", 0f);
        SetStatic(typeof(InAppPurchaseManager), "m_StoreController", null);
        SetStatic(typeof(InAppPurchaseManager), "m_StoreExtensionProvider", null);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        File.Delete(prefs);
        Assert.Empty(Engine.Exceptions);
    }

    protected static void SetStatic(Type type, string field, object value)
    {
        type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, value);
    }

    /// <summary>Builds the scene; past the tutorial unless told otherwise. Records every event.</summary>
    protected void Load(bool tutorialDone = true)
    {
        if (tutorialDone)
        {
            PlayerPrefs.SetInt("tutorial", 1);
        }
        Engine.LoadScene(SceneBuilder.Build);
        Record();
        Engine.RunFrame();
    }

    /// <summary>Listens to every event type of the scene's EventManager (again after a reload).</summary>
    protected void Record()
    {
        MethodInfo add = typeof(EventManager).GetMethod("AddListener");
        foreach (Type t in typeof(GameEventType).GetNestedTypes().Where(t => t.IsSubclassOf(typeof(GameEventType.GameEvent))))
        {
            Type delegateType = typeof(EventManager.EventDelegate<>).MakeGenericType(t);
            MethodInfo record = typeof(GameTest).GetMethod("Add", BindingFlags.Instance | BindingFlags.NonPublic).MakeGenericMethod(t);
            add.MakeGenericMethod(t).Invoke(EventManager.Instance, new object[] { Delegate.CreateDelegate(delegateType, this, record) });
        }
    }

    void Add<T>(T e) where T : GameEventType.GameEvent
    {
        events.Add(e);
    }

    protected List<T> Events<T>()
    {
        return events.OfType<T>().ToList();
    }

    protected static T Find<T>(string name)
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    protected static Player Player
    {
        get { return Find<Player>("Player"); }
    }

    protected static AudioSource[] Sounds
    {
        get { return GameObject.Find("AudioGameObject").GetComponents<AudioSource>(); }
    }

    protected static bool Played(string clip)
    {
        return Sounds.Any(s => s.played.Any(c => c && c.name == clip));
    }

    protected void TapPlay()
    {
        Find<MainMenuLogic>("MainMenu").PlayClicked();
        Engine.RunFrame();
    }

    /// <summary>Runs frames until the condition holds, at most the given seconds of frames.</summary>
    protected static bool RunUntil(Func<bool> condition, float seconds = 10f)
    {
        for (int i = 0; i < seconds * 60f; i++)
        {
            if (condition())
            {
                return true;
            }
            Engine.RunFrame();
        }
        return condition();
    }

    /// <summary>Puts a white (or black) obstacle of the pool where the player is, as ObstacleManager spawns one (faded in, or not).</summary>
    protected static Obstacle SpawnAtPlayer(bool black = false, Vector3? offset = null, bool faded = false)
    {
        GameObject obj;
        Vector3 pos = Player.transform.position + (offset ?? Vector3.zero);
        Assert.True(PoolManager.obstaclePool.TryGetNextObject(pos, Quaternion.identity, out obj, true));
        Obstacle obs = obj.GetComponent<Obstacle>();
        obs.spawn(new SpawnParam { pos = pos, superBlack = black, type = SpawnParam.ObstacleType.CIRCLE }, faded);
        return obs;
    }

    /// <summary>Lets the player fall into the centre (nothing under it) and waits for the death.</summary>
    protected static void FallToDeath()
    {
        PoolManager.obstaclePool.objects.ForEach(o => o.GetComponent<Obstacle>().init());
        Find<ObstacleManager>("Main").enabled = false;
        Assert.True(RunUntil(() => Player.playerDied));
    }
}
