/*
 * When setSound is ticked, adds a UIPlaySound carrying targetSound to every UIButton below, then
 * clears the flag. Each further tick adds another component per button.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SetSound : MonoBehaviour {
    public AudioClip targetSound;
    public bool setSound;

    private void Update()
    {
        if(setSound)
        {
            if(targetSound != null)
            {
                UIButton[] buttons = GetComponentsInChildren<UIButton>();
                foreach (UIButton b in buttons)
                {
                    UIPlaySound sound = b.gameObject.AddComponent<UIPlaySound>();
                    sound.audioClip = targetSound;
                }
            }
            setSound = false;
        }
    }
}
