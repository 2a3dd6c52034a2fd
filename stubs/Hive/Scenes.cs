// Stand-in for Hive's scene manager (Hive): screens load, hide, show and unload through
// self-animating transitions; the back key goes to the open dialog, else to the topmost screen.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Hive
{
    public interface ISelfAnimatible
    {
        void AnimateIn(Action onCompleted);
        void AnimateOut(Action onCompleted);
    }

    public class SceneScreen : MonoBehaviour
    {
        protected virtual void Start()
        {
        }

        public virtual void OnLoaded(object data)
        {
        }

        public virtual void OnBackButtonPressed()
        {
        }
    }

    /// <summary>
    /// Loads the named scene, animates its screen in and then hands it the data, before its Start.
    /// </summary>
    public class SelfAnimatibleInTransition
    {
        private readonly string _sceneName;
        private readonly object _data;

        public SelfAnimatibleInTransition(string sceneName, object data = null)
        {
            _sceneName = sceneName;
            _data = data;
        }

        internal SceneScreen Load()
        {
            var scene = UnityEngine.SceneManagement.SceneManager.LoadScene(_sceneName);
            var screen = scene.GetRootGameObjects()[0].GetComponent<SceneScreen>();
            Animate(screen);
            screen.OnLoaded(_data);
            return screen;
        }

        internal static void Animate(SceneScreen screen) => (screen as ISelfAnimatible)?.AnimateIn(() => { });
    }

    /// <summary>Animates the scene's screen out, then unloads or hides the scene and calls onDone.</summary>
    public class SelfAnimatibleOutTransition
    {
        private readonly Scene _scene;
        private readonly Action<Scene> _onDone;

        public SelfAnimatibleOutTransition(Scene scene, Action<Scene> onDone = null)
        {
            _scene = scene;
            _onDone = onDone;
        }

        internal void Run(bool hide, Action then)
        {
            void Finish()
            {
                if (hide)
                {
                    Array.ForEach(_scene.GetRootGameObjects(), root => root.SetActive(false));
                }
                else
                {
                    UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(_scene);
                }

                _onDone?.Invoke(_scene);
                then?.Invoke();
            }

            if (_scene.GetRootGameObjects()[0].GetComponent<SceneScreen>() is ISelfAnimatible screen)
            {
                screen.AnimateOut(Finish);
            }
            else
            {
                Finish();
            }
        }
    }

    public class SceneManager : SingletonMonoBehaviour<SceneManager>
    {
        private readonly List<SceneScreen> _screens = new List<SceneScreen>();

        public void LoadScene(SelfAnimatibleInTransition transition)
        {
            _screens.RemoveAll(s => s == null);
            _screens.Add(transition.Load());
        }

        public void SwitchScene(SelfAnimatibleOutTransition outTransition, SelfAnimatibleInTransition inTransition) =>
            outTransition.Run(false, () => LoadScene(inTransition));

        public void UnloadScene(SelfAnimatibleOutTransition transition) => transition.Run(false, null);

        public void HideScene(SceneScreen screen, SelfAnimatibleOutTransition transition) => transition.Run(true, null);

        public void ShowScene(SceneScreen screen, SelfAnimatibleInTransition transition)
        {
            Array.ForEach(screen.gameObject.scene.GetRootGameObjects(), root => root.SetActive(true));
            _screens.Remove(screen);
            _screens.Add(screen);
            SelfAnimatibleInTransition.Animate(screen);
        }

        private void Update()
        {
            if (!Input.GetKeyDown(KeyCode.Escape))
            {
                return;
            }

            if (Dialog.Top != null)
            {
                Dialog.Top.OnBackButtonPressed();
            }
            else
            {
                _screens.LastOrDefault(s => s != null && s.gameObject.activeInHierarchy)?.OnBackButtonPressed();
            }
        }
    }
}
