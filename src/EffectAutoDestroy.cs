/*
 * Optionally fires an animator trigger, then destroys the effect after the length of the layer-0
 * state current at Start plus delay.
 */
using UnityEngine;


public class EffectAutoDestroy : MonoBehaviour {
    public float delay;
    public string effectTrigger;

    // Use this for initialization
    void Start () {
        if (effectTrigger != null && effectTrigger != string.Empty)
        {
            GetComponent<Animator>().SetTrigger(effectTrigger);
        }
        
        Destroy(gameObject, GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length + delay);
    }
}
