// Replacement for the KEngine framework's core, written from what the game calls: events by owner
// and name, the log, the singletons, the Timer component, the screen adapter, the UI root and the
// transform helpers of UnityEngineExtend.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace KEngine
{
    public static class EventControl
    {
        private static readonly List<(object owner, string name, Delegate handler)> Listeners = new List<(object, string, Delegate)>();

        public static void AddListener(object owner, string eventName, Action handler) => Listeners.Add((owner, eventName, handler));
        public static void AddListener<T>(object owner, string eventName, Action<T> handler) => Listeners.Add((owner, eventName, handler));
        public static void AddListener<T1, T2>(object owner, string eventName, Action<T1, T2> handler) => Listeners.Add((owner, eventName, handler));

        /// <summary>Drops every listener of the owner.</summary>
        public static void RemvoeListener(object owner) => Listeners.RemoveAll(l => ReferenceEquals(l.owner, owner));

        public static void RemvoeListener(object owner, string eventName, Action handler) => Remove(owner, eventName, handler);
        public static void RemvoeListener<T>(object owner, string eventName, Action<T> handler) => Remove(owner, eventName, handler);

        private static void Remove(object owner, string eventName, Delegate handler) =>
            Listeners.RemoveAll(l => ReferenceEquals(l.owner, owner) && l.name == eventName && l.handler.Equals(handler));

        /// <summary>Calls each listener of the event with the arguments; a listener whose owner has
        /// been destroyed is dropped instead.</summary>
        public static void Dispatch(object sender, string eventName, params object[] args)
        {
            foreach (var listener in Listeners.Where(l => l.name == eventName).ToArray())
            {
                if (listener.owner is Object owner && !owner) Listeners.Remove(listener);
                else listener.handler.DynamicInvoke(args);
            }
        }
    }

    public static class Log
    {
        public static void Debug(string message) => Console.WriteLine("[DEBUG] " + message);
        public static void Warning(string message) => Console.WriteLine("[WARNING] " + message);
        public static void Error(string message) => Console.WriteLine("[ERROR] " + message);
    }

    public class Singleton<T> where T : new()
    {
        private static T _instance;
        public static T Instance => _instance ??= new T();
    }

    /// <summary>The one component of its type: found in the scene, else made on a new object.</summary>
    public class UnitySingleton<T> : MonoBehaviour where T : UnitySingleton<T>
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null) _instance = FindObjectOfType<T>() ?? new GameObject(typeof(T).Name).AddComponent<T>();
                return _instance;
            }
        }
    }

    /// <summary>Calls back every interval of game time, with CurrentTime the seconds counted so
    /// far, until total is reached or CancelInvoke. Starting again from the callback starts over.</summary>
    public class Timer : MonoBehaviour
    {
        public float CurrentTime { get; private set; }
        private float _total, _interval, _elapsed;
        private Action _callback;
        private bool _running;

        public void StartInvokeRepeating(float total, float interval, Action callback)
        {
            _total = total;
            _interval = interval;
            _callback = callback;
            _elapsed = CurrentTime = 0;
            _running = true;
        }

        public void CancelInvoke() => _running = false;

        private void Update()
        {
            if (!_running) return;
            _elapsed += Time.deltaTime;
            while (_running && _elapsed >= _interval)
            {
                _elapsed -= _interval;
                CurrentTime += _interval;
                _running = CurrentTime < _total;
                _callback();
            }
        }
    }

    public class ScreenAdapter
    {
        /// <summary>The stand-in screen has no notch.</summary>
        private const float TopInset = 0;

        public static readonly ScreenAdapter Instance = new ScreenAdapter();

        /// <summary>Moves a top-anchored object down by the screen's top inset plus the offset.</summary>
        public void ChangeTopAchor(Transform tr, float offset) => tr.localPosition -= new Vector3(0, TopInset + offset, 0);
    }

    /// <summary>The screen-sized canvas that every panel lives under.</summary>
    public class UiRoot : MonoBehaviour
    {
        private static UiRoot _uiRoot;

        public static UiRoot uiRoot
        {
            get
            {
                if (_uiRoot) return _uiRoot;
                var go = new GameObject("UiRoot", typeof(RectTransform), typeof(Canvas), typeof(UiCanvas));
                ((RectTransform) go.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
                return _uiRoot = go.AddComponent<UiRoot>();
            }
        }

        public UiCanvas UiCanvas => GetComponent<UiCanvas>();
    }

    public class UiCanvas : MonoBehaviour
    {
        public Canvas Canvas => GetComponent<Canvas>();
    }

    public static class UnityEngineExtend
    {
        /// <summary>A copy of the prefab under parent, named as the prefab is.</summary>
        public static GameObject CreateLocalChild(this GameObject parent, GameObject prefab)
        {
            var child = Object.Instantiate(prefab, parent.transform);
            child.name = prefab.name;
            return child;
        }

        public static RectTransform GetRectTransform(GameObject go) => go.GetComponent<RectTransform>();

        /// <summary>The first object of that name below tr, at any depth, active or not.</summary>
        public static Transform GetChildByName(this Transform tr, string name) =>
            tr.GetComponentsInChildren<Transform>(true).Skip(1).FirstOrDefault(t => t.name == name);

        public static Text GetTextByName(this Transform tr, string name) => tr.GetChildByName(name).GetComponent<Text>();
        public static Text GetTextByName(this GameObject go, string name) => go.transform.GetTextByName(name);
        public static Image GetImageByName(this Transform tr, string name) => tr.GetChildByName(name).GetComponent<Image>();

        public static void HideAllChild(this Transform tr)
        {
            for (var i = 0; i < tr.childCount; i++) tr.GetChild(i).gameObject.SetActive(false);
        }
    }
}
