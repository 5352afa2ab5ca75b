/*
 * Logs its game object when clicked; Start does nothing.
 */
using UnityEngine;

public class ShareButton : MonoBehaviour
{
    void Start ()
    {
    }

    public void OnClick()
    {
        Debug.Log("OnClick() - " + gameObject);
    }
}
