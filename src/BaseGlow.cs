/*
 * Pulses the alpha of its own PolygonGlow material copy forever once StartEffect is yielded. Each
 * cycle plays two pulses of about 0.7 s, sets alpha to 0, then idles for about 5 s. OnDestroy
 * frees the copied material.
 */
using System.Collections;
using UnityEngine;

public class BaseGlow : MonoBehaviour
{
    [SerializeField]
    private MeshRenderer _meshRenderer;

    protected bool _rise;
    private Material _material;

    private static int _alpha = Shader.PropertyToID("_Alpha");

    private void Awake()
    {
        _meshRenderer.sharedMaterial = Material;
    }
    private void OnDestroy()
    {
        Help.SafeDestroy(_material);
    }
    protected IEnumerator StartEffect()
    {
        yield return Glow();
    }

    private void SetGlow(float t, float a, float b, float d)
    {
        // With d = 0.3, a quartic ease-in is used up to t = 0.09 and a quadratic ease-out after
        // that. Both run from 0 toward 1.
        Material.SetFloat(_alpha, t <= d * 0.3f ? Ease.Quart.EaseIn(t, a, b, d) : Ease.Quad.EaseOut(t, a, b, d));
    }
    private void SetGlow(float value)
    {
        Material.SetFloat(_alpha, value);
    }
    private IEnumerator Glow()
    {
        float t = 0;

        // The loop never exits on its own. It runs until the coroutine is stopped or the object is
        // disabled or destroyed.
        while (true)
        {
            for (int i = 0; i < 2; ++i)
            {
                while (t <= 0.7f)
                {
                    SetGlow(t, 0f, 1f, 0.3f);
                    t += Time.deltaTime;

                    yield return null;
                }

                // The timer is reset for the next pulse. After the second pulse, the same reset
                // starts the idle wait from zero.
                t = 0;

            }

            SetGlow(0f);

            while (t <= 5f)
            {
                t += Time.deltaTime;

                yield return null;
            }

            // The timer is reset again before the next pair of pulses.
            t = 0;
        }
    }

    protected Material Material
    {
        get
        {
            if (!_material)
            {
                _material = new Material(Resources.Load<Material>("Materials/PolygonGlow"));
            }

            return _material;
        }
    }
}
