/*
 * Gives every child MeshRenderer the passed material, then plays the Animation component found in
 * Awake.
 */
using UnityEngine;

public class CharacterDeadEffect : MonoBehaviour {
    private new Animation animation;

    void Awake() {
        animation = GetComponent<Animation>();
    }

    public void Play(Material mat) {
        MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer>();

        for (int i = 0; i < renderers.Length; i++) {
            renderers[i].material = mat;
        }
        animation.Play();
    }
}
