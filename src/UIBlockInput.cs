using UnityEngine;

// Blocks input from reaching UIEelements lower than it in the hierachy.
public class UIBlockInput : MonoBehaviour
{
    // input events
    public void OnInputDown(UIElementInputData inputData)
    {
        inputData.processed = true;
    }
    
    public void OnInputUp(UIElementInputData inputData)
    {
        inputData.processed = true;
    }
    
    public void OnInputMoved(UIElementInputData inputData)
    {
        inputData.processed = true;
    }
    
    public void OnInputStationary(UIElementInputData inputData)
    {
        inputData.processed = true;
    }
    
    public void OnInputTapped(UIElementInputData inputData)
    {
        inputData.processed = true;
    }
    
}
