/*
 * Plays the BoxSpin state on this object's Animator when PlayAnimation is called.
 */
using UnityEngine;
using UnityEngine.Experimental.Rendering;
using UnityEngine.Rendering;

public class PlayAnim : MonoBehaviour
{
    public void PlayAnimation()
    {
        GetComponent<Animator>().Play("BoxSpin");
    }

}
