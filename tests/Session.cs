using System;
using System.IO;
using System.Linq;
using Hive.IO.StorageFiles;
using PolyArtbook.Serialization;
using TouchScript;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PolyArtbook.Tests
{
    /// <summary>
    /// Runs the game as the host does: boots it with its app delegate in a fresh storage folder,
    /// runs frames and hands on input; the printed lines are kept. No exception may be logged.
    /// </summary>
    public sealed class Session : IDisposable
    {
        private readonly TextWriter _console = Console.Out;
        private readonly StringWriter _output = new StringWriter();

        public Session(string language = "en_US.UTF-8")
        {
            DataPath = Directory.CreateTempSubdirectory("polyartbook").FullName;
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", DataPath);
            Environment.SetEnvironmentVariable("LANG", language);
            Console.SetOut(_output);
            Boot();
        }

        public string DataPath { get; }
        public bool ExceptionsExpected { get; set; }
        public string Output => _output.ToString();
        public Player Player => StorageFileSingleton<Player>.Instance;

        public void Boot()
        {
            Engine.Boot();
            new GameObject("AppDelegate").AddComponent<AppDelegate>();
        }

        public void Restart()
        {
            Engine.Shutdown();
            Boot();
        }

        public void Wait(float seconds) => Engine.Run(seconds);

        public GameObject Find(string path) => GameObject.Find(path);

        public T Get<T>(string path) => Assert.IsType<GameObject>(Find(path)).GetComponents<T>().First();

        public void Tap(string path)
        {
            TouchManager.Tap(Assert.IsType<GameObject>(Find(path)));
            Engine.Frame();
        }

        public void Back()
        {
            Input.PressKey(KeyCode.Escape);
            Engine.Frame();
        }

        public Vector2 ScreenOf(Vector3 world) => Game.Instance.WorldCamera.WorldToScreenPoint(world);

        public Gameplay Gameplay => UnityEngine.Object.FindObjectOfType<Gameplay>();

        /// <summary>Drags the piece with a finger to the screen point and lets go.</summary>
        public void Drag(Polygon piece, Vector2 to)
        {
            TouchManager.Touch(piece.gameObject);
            Engine.Frame();
            TouchManager.Move(to);
            Engine.Frame();
            TouchManager.Release();
            Engine.Frame();
        }

        /// <summary>A dragged piece rides 250 units above the finger, so the finger stops below the slot.</summary>
        public Vector2 FingerFor(int slot) => ScreenOf(Gameplay.Puzzle.GetWorldIncenter(slot)) - new Vector2(0f, 250f);

        public Polygon Place(int beltIndex = 0)
        {
            var piece = Gameplay.Belt.Polygons[beltIndex];
            Drag(piece, FingerFor(piece.Idx));
            return piece;
        }

        public void FinishPicture()
        {
            while (Gameplay.Belt.Count > 0)
            {
                Place();
            }
        }

        /// <summary>Opens an artwork from the gallery as a player who has seen the tutorial.</summary>
        public void Open(string artwork)
        {
            Player.TutorialIsShown = true;
            Tap(artwork + "/_button");
            Wait(2f);
        }

        /// <summary>Starts and waits past the startup offer, which it closes.</summary>
        public void StartAtGallery()
        {
            Wait(4f);
            Tap("SubscribeDialog/_closeButton");
            Wait(0.5f);
        }

        public void Dispose()
        {
            Engine.Shutdown();
            Console.SetOut(_console);
            Directory.Delete(DataPath, true);
            if (!ExceptionsExpected)
            {
                Assert.DoesNotContain("Exception:", Output);
            }
        }
    }
}
