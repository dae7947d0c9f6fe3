using UnityEngine;

public class CrossPromoPopUp : MonoBehaviour
{
    public static CrossPromoPopUp instance;

    public GameObject smallIcon;

    void Awake()
    {
        instance = this;
    }

    public void ShowSmallIcon()
    {
        smallIcon.SetActive(true);
    }

    public void RemoveSmallIcon(System.Action done)
    {
        smallIcon.SetActive(false);
        done();
    }
}
