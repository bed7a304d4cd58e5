/*
 * Declares a component whose only method, checkword, is private and empty.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class UpdateUserName : MonoBehaviour{

    private void checkword()
    {
    }
}
