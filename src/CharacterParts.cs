/*
 * Handles a character's renderer effects. Start disables the child Projector and caches the
 * skinned renderers through Reset. HitEffect sets a flash value that Update fades into each
 * material's _Hit property, and StateColor tints _Color.
 */
using UnityEngine;

public class CharacterParts : MonoBehaviour {
    protected SkinnedMeshRenderer[] skinnedRenderers;
    private float hitValue = 0;
    private bool isProjectorShow = false;

    protected virtual void Awake() {

    }

    protected virtual void Start() {
        if (isProjectorShow == false) {
            // Disables the first Projector found under this object.
            GetComponentInChildren<Projector>().enabled = false;
        }

        Reset();
    }

    protected virtual void Update() {
        if (hitValue > 0) {
            // Fades by 4 per second, so a flash of 1 reaches 0 in 0.25 seconds, about 0.067 per
            // frame at 60 fps.
            hitValue = Mathf.MoveTowards(hitValue, 0, Time.deltaTime * 4);

            for (int i = 0; i < skinnedRenderers.Length; i++) {
                skinnedRenderers[i].material.SetFloat("_Hit", hitValue);
            }
        }
    }

    /// <summary>
    /// Returns the first Transform under target, including target itself, whose name equals part,
    /// or null if none matches.
    /// </summary>
    public static Transform GetParts(GameObject target, string part) {
        // 타겟 하위에 있는 모든 컴포넌트를 검색한다.
        Transform[] transforms = target.GetComponentsInChildren<Transform>();
        for (int i = 0; i < transforms.Length; i++) {
            if (transforms[i].name == part) {
                return transforms[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Call this again after parts are swapped so the hit and color effects reach the new
    /// renderers.
    /// </summary>
    public virtual void Reset() {
        skinnedRenderers = GetComponentsInChildren<SkinnedMeshRenderer>();
    }

    public void RendererDisable() {
        Renderer[] renderers = GetComponentsInChildren<Renderer>();

        for (int i = 0; i < renderers.Length; i++) {
            renderers[i].enabled = false;
        }
    }

    public Material GetMaterial() {
        if (skinnedRenderers != null) {
            return skinnedRenderers[0].material;
        }

        return null;
    }

    public void HitEffect() {
        hitValue = 1f;
    }

    // 캐릭터 상태 색상
    public void StateColor(Color color) {
        if (skinnedRenderers == null) return;

        for (int i = 0; i < skinnedRenderers.Length; i++) {
            skinnedRenderers[i].material.SetColor("_Color", color);
        }
    }
}
