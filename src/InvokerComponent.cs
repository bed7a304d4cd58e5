/*
 * Wraps a serialized Invoker so a GameObject can fire it. Awake registers OnPostLoad with
 * InitialisationController and OnDestroy unregisters it, so the invoker's listeners are resolved
 * after loading. Fire and FireDebug both go through Invoker.Fire, which initialises the invoker
 * first if it has not yet been initialised.
 */
using UnityEngine;

public class InvokerComponent : MonoBehaviour
{
    void Awake()
    {
        InitialisationController.RegisterPostLoadMessageObject(OnPostLoad);
    } // End: Awake().

    //======================================================================
    void OnDestroy()
    {
        InitialisationController.UnregisterPostLoadMessageObject(OnPostLoad);
    } // End: OnDestroy().

    //======================================================================
    public void OnPostLoad()
    {
        // Runs InitialiseInvokers even if an earlier Fire already did, so listeners looked up by
        // tag are searched for again.
        invoker.InitialiseInvokers();
    } // End: OnPostLoad().

    //======================================================================
    public void Fire()
    {
        invoker.Fire(false);
    } // End: Fire().

    //======================================================================
    public void FireDebug(bool debugEvent = true)
    {
        invoker.Fire(debugEvent);
    } // End: Fire().

    //==========================================================================
    //==========================================================================
    #region Fields
    public Invoker invoker;
    #endregion Fields.
    //==========================================================================
} // End: InvokerComponent.
