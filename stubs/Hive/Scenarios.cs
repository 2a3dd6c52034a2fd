// Stand-in for Hive's async scenarios (Hive.Async.Scenarios, Hive.Async.Scenarios.Impl): items run
// in turn over frames.
using System;
using System.Collections;
using Hive.Async.Scenarios.Impl;
using UnityEngine;

namespace Hive.Async.Scenarios
{
    public class AsyncScenario
    {
        private readonly IScenarioItem[] _items;

        public AsyncScenario(params IScenarioItem[] items)
        {
            _items = items;
        }

        public void Play() => Game.Instance.StartCoroutine(Run());

        private IEnumerator Run()
        {
            foreach (var item in _items)
            {
                yield return item.Run();
            }
        }
    }
}

namespace Hive.Async.Scenarios.Impl
{
    public interface IScenarioItem
    {
        IEnumerator Run();
    }

    public class TimeWaiterScenarioItem : IScenarioItem
    {
        private readonly float _seconds;

        public TimeWaiterScenarioItem(float seconds)
        {
            _seconds = seconds;
        }

        public IEnumerator Run()
        {
            yield return new WaitForSeconds(_seconds);
        }
    }

    public class ActionScenarioItem : IScenarioItem
    {
        private readonly Action _action;

        public ActionScenarioItem(Action action)
        {
            _action = action;
        }

        public IEnumerator Run()
        {
            _action();
            yield break;
        }
    }
}
