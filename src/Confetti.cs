/*
 * Spawns a confetti particle prefab from Resources and plays three timed bursts. InvokeConfetti
 * loads an instance, moves it into the scene that holds Game, places it above the screen centre,
 * and calls Explode. Explode runs at most once per instance. Each burst plays a fireworks sound, a
 * light haptic and the optional callback, and the object shifts position between bursts.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(ParticleSystem))]
public class Confetti : MonoBehaviour
{
    private bool _started;
    private ParticleSystem _system;

    public static Confetti Load()
    {
        return Instantiate(Resources.Load<Confetti>("Confetti"));
    }
    public void Explode(float delay, Action explosionAction)
    {
        // A second call on the same instance does nothing.
        if (_started)
        {
            return;
        }
        else
        {
            _system = gameObject.GetComponent<ParticleSystem>();

            if (_system == null)
            {
                return;
            }

            ParticleSystem.MainModule main = _system.main;
            // The particle start delay equals the coroutine wait, so the first sound lines up with
            // the first burst.
            main.startDelay = delay;
            _started = true;
            StartCoroutine(ExplodeInner(delay, explosionAction));
        }
    }
    private IEnumerator ExplodeInner(float delay, Action explosionAction)
    {
        yield return new WaitForSeconds(delay);
        SoundManager.Instance.PlaySfx("Audio/SFX/pixel_art_fireworks");
        HapticFeedback.DoHaptic(HapticFeedback.HapticForce.Light);

        if (explosionAction != null)
        {
            explosionAction();
        }

        yield return new WaitForSeconds(0.1f);
        // The shifts are relative: (-250, -120), then (+500, +30), then (-200, +100), each about
        // 0.1 s after a burst. With no space argument, Translate moves along the object's own
        // axes.
        transform.Translate(-250f, -120f, 0f);
        yield return new WaitForSeconds(0.5f);
        SoundManager.Instance.PlaySfx("Audio/SFX/pixel_art_fireworks");
        HapticFeedback.DoHaptic(HapticFeedback.HapticForce.Light);

        if (explosionAction != null)
        {
            explosionAction();
        }

        yield return new WaitForSeconds(0.1f);
        transform.Translate(500f, 30f, 0f);
        yield return new WaitForSeconds(0.5f);
        SoundManager.Instance.PlaySfx("Audio/SFX/pixel_art_fireworks");
        HapticFeedback.DoHaptic(HapticFeedback.HapticForce.Light);

        if (explosionAction != null)
        {
            explosionAction();
        }

        yield return new WaitForSeconds(0.1f);
        transform.Translate(-200f, 100f, 0f);
    }
    public static void InvokeConfetti(float delay, Action explosionAction)
    {
        Confetti confetti = Load();
        // Moving the object into Game's scene ties it to that scene rather than the currently
        // active one.
        SceneManager.MoveGameObjectToScene(confetti.gameObject, Game.Instance.gameObject.scene);
        // The confetti starts 600 units above the screen centre, at z -13.
        confetti.transform.position = Help.Translate(Game.Instance.ScreenCoords.center, 0f, 600f, -13f);
        confetti.Explode(delay, explosionAction);
    }
}
