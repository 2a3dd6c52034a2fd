/*
 * Plays a glare on a mesh using its own copy of the PolygonGlare material, created the first time
 * Material is read. StartEffect runs a short scale-and-shine pulse in parallel with a sweep of the
 * material offset that starts 0.1 s later. OnEnable resets both shader values, and OnDestroy frees
 * the copied material.
 */
using System.Collections;
using UnityEngine;

public class BaseGlare : MonoBehaviour
{
    [SerializeField]
    private MeshRenderer _meshRenderer;

    private Material _material;

    private static int _offset = Shader.PropertyToID("_Offset");
    private static int _shine = Shader.PropertyToID("_Shine");

    private void Awake()
    {
        // Each instance gets its own material copy, so changing shader values does not touch other
        // renderers or the asset.
        _meshRenderer.sharedMaterial = Material;
    }
    private void OnDestroy()
    {
        Help.SafeDestroy(_material);
    }
    private void OnEnable()
    {
        Material.SetFloat(_offset, -1f);
        Material.SetFloat(_shine, 0f);
    }
    protected IEnumerator StartEffect()
    {
        // Shine runs as a separate coroutine, so it overlaps the glare sweep that starts 0.1 s
        // later.
        StartCoroutine(Shine());
        yield return new WaitForSeconds(0.1f);
        yield return Glare();
    }

    private IEnumerator Shine()
    {
        float t = 0;
        while (t < 1)
        {
            float value = Mathf.Sin(t * Mathf.PI);
            transform.localScale = Vector3.one * (1 + value / 6);
            Material.SetFloat(_shine, value);
            // Time is scaled by 6, so the pulse lasts about 1/6 s. The scale peaks at 1 + 1/6 at
            // the midpoint, where sin equals 1.
            t += Time.deltaTime * 6;

            yield return null;
        }

        Material.SetFloat(_shine, 0f);
    }
    private IEnumerator Glare()
    {
        float t = 1f;
        while (t > -1f)
        {
            Material.SetFloat(_offset, t);
            // The offset sweeps from 1 to -1 at 6 units per second, which takes about 1/3 s.
            t -= Time.deltaTime * 6;

            yield return null;
        }

        Material.SetFloat(_offset, -1f);
    }

    protected Material Material
    {
        get
        {
            if (!_material)
            {
                _material = new Material(Resources.Load<Material>("Materials/PolygonGlare"));
            }

            return _material;
        }
    }
}
