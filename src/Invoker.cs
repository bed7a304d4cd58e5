using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;
using Object = UnityEngine.Object;

[System.Serializable]
public class Invoker
{
    // Invoker's are one way event sytems that can call methods - or enums and
    // assignments - on their listener objects.
    //
    // Parameters are similar. The accepted values are:
    // bool
    // int
    // float
    // string
    // types derived from System.Enum
    // Vector2
    // Vector4
    // and types derived from UnityEngine.Object
    // All other parameter types will be rejected as unsupported.
    //
    // Vector2 parameters are stored using the Vector4 paramter type and a zero
    // value on unused components.

    [System.Serializable]
    public class Parameter
    {
        public enum ParameterType
        {
            None,
            Bool,
            Int,
            Float,
            String,
            Vector2,
            Vector4,
            Object,
            Enum
        } // End: ParameterType.

        public Parameter()
        {
            parameterType = ParameterType.None;

            boolParam = false;
            intParam = 0;
            floatParam = 0.0f;
            stringParam = string.Empty;
            vector4Param = Vector4.zero;

            objectReferenceParam = null;
            objectReferenceParamTypeName = typeof(Object).FullName;
            objectReferenceParamTypeSet = false;
        } // End: Constructor.

        [SerializeField]
        private bool boolParam;
        [SerializeField]
        private int intParam;
        [SerializeField]
        private float floatParam;
        [SerializeField]
        private string stringParam;
        [SerializeField]
        private Vector2 vector2Param;
        [SerializeField]
        private Vector4 vector4Param;

        [SerializeField]
        private Object objectReferenceParam;
        [SerializeField]
        private string objectReferenceParamTypeName;
        [SerializeField]
        private bool objectReferenceParamTypeSet;

        [SerializeField]
        private ParameterType paramType;

        [SerializeField]
        private string enumTypeName;

        public ParameterType parameterType
        {
            get
            {
                return paramType;
            } // End: get.

            set
            {
                paramType = value;
            } // End: set
        } // End: parameterType.

        public bool boolParameter
        {
            get
            {
                return boolParam;
            } // End: get.

            set
            {
                parameterType = ParameterType.Bool;
                boolParam = value;
            } // End: set.
        } // End: boolParameter.

        public int intParameter
        {
            get
            {
                return intParam;
            } // End: get.

            set
            {
                parameterType = ParameterType.Int;
                intParam = value;
            } // End: set.
        } // End: intParameter.

        public float floatParameter
        {
            get
            {
                return floatParam;
            } // End: get.

            set
            {
                parameterType = ParameterType.Float;
                floatParam = value;
            } // End: set.
        } // End: floatParameter.

        public string stringParameter
        {
            get
            {
                return stringParam;
            } // End: get.

            set
            {
                parameterType = ParameterType.String;
                stringParam = value;
            } // End: set.
        } // End: stringParameter.

        public Vector2 vector2Parameter
        {
            get
            {
                return new Vector2(vector2Param.x, vector2Param.y);
            } // End: get.

            set
            {
                parameterType = ParameterType.Vector2;
                vector2Param = value;
                vector4Param = new Vector4(value.x, value.y, 0.0f, 0.0f);
            } // End: set.
        } // End: vector2Parameter.

        public Vector4 vector4Parameter
        {
            get
            {
                return vector4Param;
            } // End: get.

            set
            {
                parameterType = ParameterType.Vector4;
                vector4Param = value;
            } // End: set.
        } // End: vector4Parameter.

        public Object objectReferenceParameter
        {
            get
            {
                return objectReferenceParam;
            } // End: get.

            set
            {
                parameterType = ParameterType.Object;
                objectReferenceParam = value;
            } // End: set.
        } // End: objectReferenceParameter.

        public string objectReferenceParameterTypeName
        {
            get
            {
                return objectReferenceParamTypeName;
            } // End: get.

            set
            {
                objectReferenceParamTypeName = value;
            } // End: set.
        } // End: objectReferenceParameterTypeName.

        public bool objectReferenceParameterTypeSet
        {
            get
            {
                return objectReferenceParamTypeSet;
            } // End: get.

            set
            {
                objectReferenceParamTypeSet = value;
            } // End: set.
        } // End: objectReferenceParameterTypeSet.

        public Enum GetEnumParameter(string debugName)
        {
            return GetEnumParameter(debugName, null);
        } // End: GetEnumParameter().

        public Enum GetEnumParameter(string debugName, Type fallBackType)
        {
            Enum foundEnum;
            Type type = null;

            if ((enumTypeName != null) && (enumTypeName != string.Empty))
            {
                type = Type.GetType(enumTypeName);

                if (type == null)
                {
                    type = FindTypeInLoadedAssemblies(enumTypeName);
                } // End: if (type == null).
            }
            else
            {
                if (fallBackType == null)
                {
                    Debug.LogError("Enum type not properly serialised on invoker " +
                                   debugName);
                    return null;
                }
                else
                {
                    type = fallBackType;
                } // End: if (fallBackType == null).
            } // End: if ((enumTypeName).

            if (Enum.IsDefined(type, intParameter))
            {
                foundEnum = (Enum)Enum.Parse(type, Enum.GetName(type,
                                                                 intParameter));
            }
            else
            {
                foundEnum = (Enum)Enum.Parse(type, Enum.GetName(type,
                                             Enum.GetValues(type).GetValue(0)));
            }

            return foundEnum;
        } // End: GetEnumParameter().

        private static Type FindTypeInLoadedAssemblies(string typeName)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type found = assembly.GetType(typeName);

                if (found != null)
                {
                    return found;
                } // End: if (found != null).
            } // End: For each assembly.

            return null;
        } // End: FindTypeInLoadedAssemblies().

        public void SetEnumParameter(Enum enumValue)
        {
            parameterType = ParameterType.Enum;

            enumTypeName = enumValue.GetType().ToString();

            intParam = Convert.ToInt32(enumValue);
        } // End: SetEnumParameter().

        public bool IsEnumParameterSet(Enum enumValue)
        {
            int enumIntValue = Convert.ToInt32(enumValue);
            string enumTypeName = enumValue.GetType().ToString();

            if ((parameterType == ParameterType.Enum) && 
                (this.enumTypeName == enumTypeName) && 
                (intParameter == enumIntValue))
            {
                return true;
            }
            else
            {
                return false;
            } // End: if ((parameterType ==...
        } // End: IsEnumParameterSet().
    } // End: Parameter.

    [System.Serializable]
    public class Listener
    {
        public Listener()
        {
            listener = null;
            subListener = null;
            methodName = string.Empty;
            methodNameSimple = string.Empty;
            parameters = null;
        } // End: Constructor.

        public GameObject listener;
        public string listenerTag;

        public Component subListener;
        public string subListenerTypeName;

        public string methodName;
        public string methodNameSimple;

        public string inspectorTagWarning;

        private Type[] paramterTypes;

        [SerializeField]
        private Parameter[] internal_parameters;

        // Internal parameter catch. Built when calling InitialiseParameters().
        private object[] internalInvokeParameters;

        // Dirty flag governing internal parameter construction.
        private bool parametersDirty = true;

        public Parameter[] parameters
        {
            get
            {
                return internal_parameters;
            } // End get.

            set
            {
                internal_parameters = value;
                parametersDirty = true;
            } // End: set.
        } // End: parameters.

        //======================================================================
        public string InitialiseListener()
        {
            return InitialiseListener(string.Empty);
        } // End: InitialiseListener().

        //======================================================================
        public string InitialiseListener(string invokerName)
        {
            if ((listener == null) && (listenerTag != string.Empty))
            {
                try
                {
                    listener = CachedUniqueTagObjectMap.GetObject(listenerTag);
                }
                catch (UnityException)
                {
                    return "Invoker " + invokerName + ": No tag exists called " + listenerTag + ".";
                } // End: try/catch.

                if (listener == null)
                {
                    return "Invoker " + invokerName + ": No GameObject tagged " + listenerTag + ".";
                } // End: if (listener == null).
            } // End: if ((listener == null) && ...

            return string.Empty;
        } // End: InitialiseListener().

        //======================================================================
        public void InitialiseSubListener()
        {
            InitialiseSubListener(string.Empty);
        } // End: InitialiseSubListener().

        //======================================================================
        public void InitialiseSubListener(string invokerName)
        {
            string result = InitialiseListener(invokerName);

            if (result != string.Empty)
            {
                Debug.LogError(result);
            } // End: if (result != string.Empty).

            if ((listener != null) && (subListenerTypeName != string.Empty))
            {
                subListener = listener.GetComponent(subListenerTypeName);
            } // End: if ((listener != null) && ...
        } // End: InitialiseSubListener().

        //======================================================================
        public void InitialiseParameters()
        {
            InitialiseParameters(string.Empty);
        } // End: InitialiseParameters().

        //======================================================================
        public void InitialiseParameters(string invokerName)
        {
            // If our parameter array hasn't been dirtied, no need to rebuild.
            if (!parametersDirty)
            {
                return;
            } // End: if (parametersDirty).

            if (parameters != null)
            {
                internalInvokeParameters = new object[parameters.Length];
            } // End: if (parameters != null).

            if ((parameters != null) && (parameters.Length > 0))
            {
                for (int i = 0; i < parameters.Length; i++)
                {
                    switch (parameters[i].parameterType)
                    {
                        case Parameter.ParameterType.None:
                            {
                                Debug.LogError("Invoker " + invokerName + 
                                               ": ParamertType == None. This means a parameter was not set.");
                                break;
                            } // End: case ParameterType.None.

                        case Parameter.ParameterType.Bool:
                            {
                                internalInvokeParameters[i] = parameters[i].boolParameter;
                                break;
                            } // End: case ParameterType.Bool.

                        case Parameter.ParameterType.Int:
                            {
                                internalInvokeParameters[i] = parameters[i].intParameter;
                                break;
                            } // End: case ParameterType.Int.

                        case Parameter.ParameterType.Float:
                            {
                                internalInvokeParameters[i] = parameters[i].floatParameter;
                                break;
                            } // End: case ParameterType.Float.

                        case Parameter.ParameterType.String:
                            {
                                internalInvokeParameters[i] = parameters[i].stringParameter;
                                break;
                            } // End: case ParameterType.String.

                        case Parameter.ParameterType.Vector2:
                            {
                                // Vector2 values are stored in the Vector4
                                // parameter for compatibility, so downgrade
                                // them here.
                                internalInvokeParameters[i] = new Vector2(parameters[i].vector4Parameter.x, parameters[i].vector4Parameter.y);
                                break;
                            } // End: case ParameterType.Vector2.

                        case Parameter.ParameterType.Vector4:
                            {
                                internalInvokeParameters[i] = parameters[i].vector4Parameter;
                                break;
                            } // End: case ParameterType.Vector4.

                        case Parameter.ParameterType.Object:
                            {
                                internalInvokeParameters[i] = parameters[i].objectReferenceParameter;
                                break;
                            } // End: case ParameterType.Object.

                        case Parameter.ParameterType.Enum:
                            {
                                internalInvokeParameters[i] = parameters[i].GetEnumParameter(invokerName);
                                break;
                            } // End: case ParameterType.Enum.
                    } // End: switch (parameters[i].parameterType).
                } // End: For each param.
            } // End: if ((parameters != null) && ...

            parametersDirty = false;
        } // End: InitialiseParameters().

        //======================================================================
        public void Fire(string invokerName, bool debugEvent, params object[] invokeParameters)
        {
            if ((listener == null) || (subListener == null))
            {
                if (debugEvent)
                {
                    Debug.LogWarning("Invoker " + invokerName + ": contains a null event listener.");
                } // End if: (debugEvent).

                return;
            } // End: if ((listener == null) || (subListener == null)).

            if (debugEvent)
            {
                float paramCount = 0;

                if (invokeParameters != null)
                {
                    paramCount = (float)invokeParameters.Length;
                } // End: if (invokeParameters != null).

                string debugString = "parameters";

                if (paramCount == 1.0f)
                {
                    debugString = "parameter";
                } // End: if (paramCount == 1.0f).

                Debug.Log("Invoker " + invokerName + ": Invoking " + methodName + " on " +
                          listener.name + "'s Component " +
                          subListener.GetType().Name + " with " + paramCount +
                          debugString + ".");
            } // End: if (debugEvent).

            subListener.GetType().InvokeMember(methodNameSimple,
                                               BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.InvokeMethod,
                                               null, subListener, invokeParameters);
        } // End: Fire().

        public void Fire(string invokerName, bool debugEvent)
        {
            if ((listener == null) || (subListener == null))
            {
                if (debugEvent)
                {
                    Debug.LogWarning("Invoker " + invokerName + ": contains a null event listener.");
                } // End: if (debugEvent).

                return;
            } // End: if ((listener == null) || (subListener == null)).

            // If our internal parameters are marked as dirty, update them.
            if (parametersDirty)
            {
                InitialiseParameters(invokerName);
            } // End: if (parametersDirty).

            if (debugEvent)
            {
                float paramCount = 0;

                if (internalInvokeParameters != null)
                {
                    paramCount = (float)internalInvokeParameters.Length;
                } // End: if (invokeParameters != null).

                string debugString = "parameters";

                if (paramCount == 1.0f)
                {
                    debugString = "parameter";
                } // End: if (paramCount == 1.0f).

                Debug.Log("Invoker " + invokerName + ": Invoking " + methodName + " on " +
                          listener.name + "'s Component " +
                          subListener.GetType().Name + " with " + paramCount +
                          debugString + ".");
            } // End: if (debugEvent).

            try
            {
                subListener.GetType().InvokeMember(methodNameSimple,
                                                   BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.InvokeMethod,
                                                   null, subListener, internalInvokeParameters);
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
            } // End: try/catch
        } // End: Fire().
    } // End: Listener.

    //==========================================================================
    //==========================================================================
    #region Constructors

    public Invoker()
    {
        name = "Invoker";
        listeners = null;
        inspectorFoldout = false;
        debugInvoker = false;
        readOnlyName = false;
    } // End: Constructor.

    public Invoker(string newName, bool readOnlyName)
    {
        name = newName;
        listeners = null;
        inspectorFoldout = false;
        debugInvoker = false;
        this.readOnlyName = readOnlyName;
    } // End: Constructor.

    #endregion Constructors.
    //==========================================================================
    //==========================================================================
    #region PublicProperties

    public string name;
    public Listener[] listeners;

    // Inspector for Invoker component.
    public bool inspectorFoldout;
    
    public bool debugInvoker;
    public bool readOnlyName;

    #endregion Public Fields.
    //==========================================================================
    //==========================================================================
    #region Private Properties.

    // Datatypes held by invokers.
    public static readonly List<Type> supportedValueTypes = new List<Type>() 
    {
        { typeof(bool) },
        { typeof(int) },
        { typeof(string) },
        { typeof(float) },
        { typeof(Vector2) },
        { typeof(Vector4) }
    };

    private bool initialised = false;

    #endregion Private Fields
    //==========================================================================
    //==========================================================================
    #region Public Functions.

    //======================================================================
    public void ReinitialiseInvokers()
    {
        // A lot of items can have expensive initialisations that are best done
        // in Start() or OnPostLoad(). When components do these initialisations,
        // they need to be registered with the initialisations controler. During
        // work on this master branch, we realised that abusing reflection lead
        // to invokers taking the components to be null as unregistered
        // initialisations happeneded after the invoker InitialiseInvokers.
        // Normally, this would cause the invoker to InitialiseInvokers(),
        // however, the order of object initialisations or contents could be
        // changed driven entirely by an object's name rather than program logic.
        // To resolve this, we've implemented this function.
        initialised = false;
        InitialiseInvokers();
    } // End: ReinitialiseInvokers().

    //======================================================================
    public void InitialiseInvokers()
    {
        this.initialised = true;

        if (listeners == null)
        {
            return;
        } // End: if (listeners == null).

        for (int i = 0; i < listeners.Length; i++)
        {
            listeners[i].InitialiseSubListener(name);
            listeners[i].InitialiseParameters(name);
        } // End: For each listener.
    } // End: Initialise().

    //======================================================================
    public virtual void Fire()
    {
        Fire(false);
    } // End: Fire().

    //======================================================================
    public virtual void Fire(bool forceDebugEvent)
    {
        if (!initialised)
        {
            InitialiseInvokers();
        } // End: if (!initialise).

        if (listeners == null)
        {
            return;
        } // End: if (listeners == null).

        for (int i = 0; i < listeners.Length; i++)
        {
            listeners[i].Fire(name, debugInvoker || forceDebugEvent);
        } // End: For each listener.
    } // End:: Fire().
    
    //======================================================================
    public static bool ParametersSupported(ParameterInfo[] parameters)
    {
        if (parameters == null)
        {
            return true;
        } // End: if (parameters == null).

        if (parameters.Length == 0)
        {
            return true;
        } // End: if (parameters.Length == 0).

        for (int i = 0; i < parameters.Length; i++)
        {
            ParameterInfo param = parameters[i];

            bool supported = false;

            if (supportedValueTypes.Contains(param.ParameterType))
            {
                supported = true;
            } // End: if (supportedValueTypes.Contains(param.ParameterType)).

            if (param.ParameterType.IsEnum)
            {
                supported = true;
            } // End: if (param.ParameterType.IsEnum).

            if (typeof(UnityEngine.Object).IsAssignableFrom(param.ParameterType))
            {
                supported = true;
            } // End: if (param.ParameterType.IsSubclassOf(typeof(UnityEngine.Object))).

            if (supported == false)
            {
                return false;
            } // End: if (supported == false).
        } // End: For each param.

        return true;
    } // End: ParametersSupported().

    #endregion Public Functions.
} // End: Invoker.
