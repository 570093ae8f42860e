// Replacement for KEngine's UI framework (KEngine.UI), written from what the game calls: panels
// made from Resources prefabs, their named widgets, their buttons and their mediators.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace KEngine.UI
{
    public enum LoadType
    {
        Resources
    }

    public class UiPanel : MonoBehaviour
    {
        private static readonly Dictionary<string, Func<Transform, object>> Prefixes = new Dictionary<string, Func<Transform, object>>
        {
            { "Lab_", t => t.GetComponent<Text>() },
            { "Tr_", t => t },
            { "Obj_", t => t.gameObject },
            { "Input_", t => t.GetComponent<InputField>() },
            { "Slider_", t => t.GetComponent<Slider>() }
        };

        /// <summary>The panel's named widgets, by the prefix of their name.</summary>
        public Dictionary<string, object> UIComponents = new Dictionary<string, object>();

        public UiPanel ParentPanel => transform.parent == null ? null : transform.parent.GetComponent<UiPanel>();

        /// <summary>Collects the named objects of the panel's own prefab and wires each Btn_ button
        /// to BtnClick.</summary>
        public virtual void Awake()
        {
            foreach (var t in GetComponentsInChildren<Transform>(true).Skip(1))
            {
                var prefix = Prefixes.Keys.FirstOrDefault(t.name.StartsWith);
                if (prefix != null) UIComponents.TryAdd(t.name, Prefixes[prefix](t));
                if (t.name.StartsWith("Btn_")) t.GetComponent<Button>().onClick.AddListener(() => BtnClick(t.gameObject));
            }
        }

        public virtual void Start()
        {
        }

        public virtual void Update()
        {
        }

        public virtual void Show() => gameObject.SetActive(true);

        public virtual void Hide() => gameObject.SetActive(false);

        public virtual void BtnClick(GameObject btn) => Log.Debug("BtnClick " + btn.name);

        /// <summary>Makes the prefab at that Resources path under this panel, named by the path's
        /// last part, with T on it.</summary>
        public T NewChildPanel<T>(string path, LoadType loadType = LoadType.Resources) where T : UiPanel
        {
            var go = gameObject.CreateLocalChild(Resources.Load<GameObject>(path));
            go.name = path.Substring(path.LastIndexOf('/') + 1);
            return go.AddComponent<T>();
        }

        public T GetChildPanel<T>() where T : UiPanel =>
            Enumerable.Range(0, transform.childCount).Select(i => transform.GetChild(i).GetComponent<T>()).FirstOrDefault(p => p != null);

        public UiPanel GetChildPanel(string panelName) => transform.Find(panelName)?.GetComponent<UiPanel>();

        public T GetMediator<T>() where T : UiMediator => GetComponent<T>();

        /// <summary>Hides the panel at once; unless it is kept for reuse, it is destroyed too.</summary>
        public void CloseImmediate(bool keep)
        {
            Hide();
            if (!keep) Destroy(gameObject);
        }
    }

    public class UiMediator : MonoBehaviour
    {
        public UiPanel Panel { get; private set; }

        public virtual void Awake() => Panel = GetComponent<UiPanel>();

        public virtual void Start()
        {
        }

        public virtual void OnDestroy()
        {
        }
    }

    public static class PanelRoot
    {
        private static UiPanel _winPanel;

        /// <summary>The root panel, under the UI root's canvas.</summary>
        public static UiPanel WinPanel
        {
            get
            {
                if (_winPanel) return _winPanel;
                var go = new GameObject("WinPanel", typeof(RectTransform));
                go.transform.SetParent(UiRoot.uiRoot.UiCanvas.transform, false);
                return _winPanel = go.AddComponent<UiPanel>();
            }
        }
    }
}
