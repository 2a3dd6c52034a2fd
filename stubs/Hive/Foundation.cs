// Stand-in for Hive's foundation (Hive, Hive.Foundation): the app delegate's lifecycle, the host
// builder that starts the services, and the pause and resume events.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Hive
{
    public sealed class HiveFoundation
    {
        private static HiveFoundation _instance;

        static HiveFoundation()
        {
            Engine.Resetting += () => _instance = null;
        }

        public static HiveFoundation Instance => _instance ??= new HiveFoundation();

        public string InternalStoragePath => UnityEngine.Application.persistentDataPath;

        public event Action Pause;
        public event Action Resume;

        public static Foundation.HostBuilder CreateHost() => new Foundation.HostBuilder();

        internal void RaisePause() => Pause?.Invoke();
        internal void RaiseResume() => Resume?.Invoke();
    }
}

namespace Hive.Foundation
{
    /// <summary>The services the app names, started in order by BuildAndRun.</summary>
    public sealed class HostBuilder
    {
        private readonly List<Action> _steps = new List<Action>();

        internal HostBuilder Add(Action step)
        {
            _steps.Add(step);
            return this;
        }

        public void BuildAndRun()
        {
            _ = Game.Instance;
            _steps.ForEach(step => step());
        }
    }

    public abstract class AppDelegateBase : MonoBehaviour
    {
        private void Awake() => OnLaunch();

        protected virtual void OnLaunch()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected HostBuilder AddHost(HostBuilder builder) => builder;

        private void OnApplicationPause(bool paused)
        {
            if (paused)
            {
                HiveFoundation.Instance.RaisePause();
                OnPause();
            }
            else
            {
                HiveFoundation.Instance.RaiseResume();
                OnResume();
            }
        }
    }
}

namespace Hive.Application
{
    /// <summary>The game names this namespace but calls nothing in it.</summary>
    internal static class Marker
    {
    }
}

namespace Hive.IO
{
    /// <summary>The game names this namespace but calls nothing in it.</summary>
    internal static class Marker
    {
    }
}

namespace Hive.Twitter
{
    /// <summary>The game names this namespace but calls nothing in it.</summary>
    internal static class Marker
    {
    }
}
