// Stand-in for the Unity engine, which is not here: the members the game's scripts call, doing
// their work in plain .NET. There is no frame clock: a coroutine runs to its end at once.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Calls OnDestroy on a component, or on every component of a GameObject.
        /// </summary>
        public static void Destroy(Object obj)
        {
            GameObject gameObject = obj as GameObject;
            Object[] targets = gameObject != null ? gameObject.Components : new[] { obj };
            foreach (Object target in targets)
            {
                SendMessage(target, "OnDestroy");
            }
        }

        /// <summary>
        /// Calls a message method such as Awake through reflection, as the engine does.
        /// </summary>
        internal static void SendMessage(object target, string methodName)
        {
            MethodInfo method = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null)
            {
                method.Invoke(target, null);
            }
        }
    }

    public class GameObject : Object
    {
        private readonly List<Component> _components = new List<Component>();
        private readonly List<Component> _notAwoken = new List<Component>();

        /// <summary>
        /// Active when made, as in the engine; Awake waits for the first activation.
        /// </summary>
        public GameObject(string name)
        {
            this.name = name;
            activeSelf = true;
        }

        public bool activeSelf { get; private set; }

        internal Component[] Components
        {
            get { return _components.ToArray(); }
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
            if (!value)
            {
                return;
            }
            Component[] notAwoken = _notAwoken.ToArray();
            _notAwoken.Clear();
            foreach (Component component in notAwoken)
            {
                SendMessage(component, "Awake");
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.name = name;
            component.gameObject = this;
            _components.Add(component);
            if (activeSelf)
            {
                SendMessage(component, "Awake");
            }
            else
            {
                _notAwoken.Add(component);
            }
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Runs the routine to its end at once, stepping into nested routines; every other yielded
        /// value (null, WaitForSeconds, AsyncOperation) counts as already elapsed.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            while (routine.MoveNext())
            {
                IEnumerator nested = routine.Current as IEnumerator;
                if (nested != null)
                {
                    StartCoroutine(nested);
                }
            }
            return new Coroutine();
        }
    }

    public class Coroutine
    {
    }

    public class AsyncOperation
    {
    }

    public class WaitForSeconds
    {
        public WaitForSeconds(float seconds)
        {
        }
    }

    public class Camera : Behaviour
    {
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return Activator.CreateInstance<T>();
        }
    }

    public struct AnimatorStateInfo
    {
        private readonly string _stateName;

        public AnimatorStateInfo(string stateName)
        {
            _stateName = stateName;
        }

        public bool IsName(string name)
        {
            return _stateName == name;
        }
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    /// <summary>
    /// With no controller asset, the host's part moves the states with Play, as the asset's
    /// transitions would; one behaviour of each requested type sits on every state.
    /// </summary>
    public class Animator : Behaviour
    {
        private readonly HashSet<string> _triggers = new HashSet<string>();
        private readonly List<StateMachineBehaviour> _behaviours = new List<StateMachineBehaviour>();
        private string _stateName;

        public void SetTrigger(string name)
        {
            _triggers.Add(name);
        }

        public bool GetBool(string name)
        {
            return _triggers.Contains(name);
        }

        public void Play(string stateName)
        {
            _triggers.Clear();
            StateMachineBehaviour[] behaviours = _behaviours.ToArray();
            if (_stateName != null)
            {
                foreach (StateMachineBehaviour behaviour in behaviours)
                {
                    behaviour.OnStateExit(this, new AnimatorStateInfo(_stateName), 0);
                }
            }
            _stateName = stateName;
            foreach (StateMachineBehaviour behaviour in behaviours)
            {
                behaviour.OnStateEnter(this, new AnimatorStateInfo(stateName), 0);
            }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(_stateName);
        }

        public T[] GetBehaviours<T>() where T : StateMachineBehaviour
        {
            T behaviour = _behaviours.Find(b => b is T) as T;
            if (behaviour == null)
            {
                behaviour = ScriptableObject.CreateInstance<T>();
                _behaviours.Add(behaviour);
            }
            return new[] { behaviour };
        }
    }

    public class AudioClip : Object
    {
    }

    /// <summary>
    /// There is no sound device: what would sound is recorded, by clip name, in Sounded.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public static readonly List<string> Sounded = new List<string>();

        public AudioClip clip;
        public bool loop;

        public void Play()
        {
            Sounded.Add(clip.name);
        }

        public void PlayOneShot(AudioClip oneShotClip)
        {
            Sounded.Add(oneShotClip.name);
        }
    }

    public static class Resources
    {
        /// <summary>
        /// There are no assets here: a blank placeholder named after the path.
        /// </summary>
        public static T Load<T>(string path) where T : Object, new()
        {
            T asset = new T();
            asset.name = path;
            return asset;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    /// <summary>
    /// Stand-in only: sets a [SerializeField] field by name, as loading a scene does.
    /// </summary>
    public static class SceneSerialization
    {
        public static void SetField(object target, string fieldName, object value)
        {
            FieldInfo field = target.GetType().GetField(fieldName, BindingFlags.Instance | BindingFlags.NonPublic);
            if (field == null || !field.IsDefined(typeof(SerializeField), false))
            {
                throw new MissingFieldException(target.GetType().Name, fieldName);
            }
            field.SetValue(target, value);
        }
    }
}
