// Stand-in for the SS scene manager: loads scenes by name, shows one screen (plus added ones), stacks popups, a loading scene and a menu.
using System;
using System.Collections.Generic;
using UnityEngine;

public class SSSceneManager : MonoBehaviour
{
    protected static SSSceneManager m_Instance;

    // Shown at Start when set.
    [SerializeField]
    protected string m_FirstSceneName;

    [SerializeField]
    protected string m_LoadingSceneName = "UIScreen_Loading";

    // Open popups and dialogs by scene name, the top one last.
    public List<string> m_StackPopUp = new List<string>();

    // Every shown screen: the current one, the ones added on top of it and the menu while it shows.
    public List<string> m_CurrentStackScreen = new List<string>();

    // A scene asked for before it was loaded; the actions run once its root exists.
    private class PendingLoad
    {
        public HashSet<GameObject> before;
        public List<Action<GameObject>> then = new List<Action<GameObject>>();
        public bool warned;
    }

    private string m_currentScreenName;
    private string m_menuName;
    private bool m_isMenuWanted;
    private bool m_isLoadingShown;
    private readonly List<string> m_pendingScreens = new List<string>();
    private readonly Dictionary<string, GameObject> m_scenes = new Dictionary<string, GameObject>();
    private readonly Dictionary<string, PendingLoad> m_loads = new Dictionary<string, PendingLoad>();
    private readonly List<GameObject> m_destroyedRoots = new List<GameObject>();

    static SSSceneManager()
    {
        EngineHost.OnReset += () => m_Instance = null;
    }

    public static SSSceneManager Instance
    {
        get { return m_Instance; }
    }

    public static SSSceneManager GetInstance()
    {
        return m_Instance;
    }

    protected void Awake()
    {
        m_Instance = this;
        EngineHost.BeforeUpdate -= OnBeforeUpdate;
        EngineHost.BeforeUpdate += OnBeforeUpdate;
    }

    protected void Start()
    {
        if (!string.IsNullOrEmpty(m_FirstSceneName))
        {
            Screen(m_FirstSceneName, null, null, null);
        }
    }

    protected void OnDestroy()
    {
        EngineHost.BeforeUpdate -= OnBeforeUpdate;
        if (m_Instance == this)
        {
            m_Instance = null;
        }
    }

    // The device's back key goes to the top popup, else to the top screen.
    protected void Update()
    {
        if (!Input.GetKeyDown(KeyCode.Escape))
        {
            return;
        }
        List<string> shown = m_StackPopUp.Count > 0 ? m_StackPopUp : m_CurrentStackScreen;
        for (int i = shown.Count - 1; i >= 0; i--)
        {
            GameObject root = GetScene(shown[i]);
            SSController ctrl = root == null ? null : root.GetComponent<SSController>();
            if (ctrl != null)
            {
                ctrl.OnKeyBack();
                return;
            }
        }
    }

    // Hides the shown screens (the menu stays) and shows this one.
    public void Screen(string sceneName, object data = null, SSCallBackDelegate onActive = null, SSCallBackDelegate onDeactive = null)
    {
        foreach (string shown in m_CurrentStackScreen.ToArray())
        {
            if (shown != sceneName && shown != m_menuName)
            {
                m_CurrentStackScreen.Remove(shown);
                HideScene(shown);
            }
        }

        m_currentScreenName = sceneName;
        m_pendingScreens.Clear();
        ShowScreen(sceneName, data, onActive, onDeactive);
    }

    // Shows another screen on top of the current one.
    public void AddScreen(string sceneName)
    {
        if (!m_CurrentStackScreen.Contains(sceneName) && !m_pendingScreens.Contains(sceneName))
        {
            ShowScreen(sceneName, null, null, null);
        }
    }

    // Reloads the current screen: its objects are destroyed and built anew from its scene, then set and shown with the new data.
    public void Reset(object data = null, SSCallBackDelegate onActive = null, SSCallBackDelegate onDeactive = null)
    {
        GameObject root = m_currentScreenName == null ? null : GetScene(m_currentScreenName);
        if (root == null)
        {
            return;
        }

        string sceneName = m_currentScreenName;
        HideScene(sceneName);
        m_CurrentStackScreen.Remove(sceneName);
        m_scenes.Remove(sceneName);
        m_destroyedRoots.Add(root);
        Destroy(root);
        ShowScreen(sceneName, data, onActive, onDeactive);
    }

    // Opens a popup or dialog on top of the open ones, once its scene is loaded.
    public void PopUp(string sceneName, object data = null, SSCallBackDelegate onActive = null, SSCallBackDelegate onDeactive = null)
    {
        WithScene(sceneName, root =>
        {
            m_StackPopUp.Remove(sceneName);
            m_StackPopUp.Add(sceneName);
            ShowScene(root, data, onActive, onDeactive);
        });
    }

    // Closes the top popup, then calls back.
    public void Close(bool immediate = false, NoParamCallback callback = null)
    {
        if (m_StackPopUp.Count == 0)
        {
            return;
        }

        string top = m_StackPopUp[m_StackPopUp.Count - 1];
        m_StackPopUp.RemoveAt(m_StackPopUp.Count - 1);
        if (immediate)
        {
            HideScene(top);
            if (callback != null)
            {
                callback();
            }
            return;
        }

        // A closing popup animates off first: it goes and its callback runs at the end of the frame.
        Action run = null;
        run = () =>
        {
            EngineHost.AfterLateUpdate -= run;
            if (this == null)
            {
                return;
            }
            try
            {
                if (!m_StackPopUp.Contains(top))
                {
                    HideScene(top);
                }
                if (callback != null)
                {
                    callback();
                }
            }
            catch (Exception e)
            {
                EngineHost.Report(e);
            }
        };
        EngineHost.AfterLateUpdate += run;
    }

    // Shows the loading scene over everything; the callback runs once it is shown.
    public void ShowLoading(float time = 0.5f, float delay = 0f, NoParamCallback callback = null)
    {
        m_isLoadingShown = true;
        WithScene(m_LoadingSceneName, root =>
        {
            if (m_isLoadingShown)
            {
                ShowScene(root, null, null, null);
                if (callback != null)
                {
                    callback();
                }
            }
        });
    }

    public void HideLoading()
    {
        if (m_isLoadingShown)
        {
            m_isLoadingShown = false;
            HideScene(m_LoadingSceneName);
        }
    }

    // Remembers the menu scene and shows it.
    public void LoadMenu(string sceneName)
    {
        if (m_menuName != null && m_menuName != sceneName)
        {
            HideMenu();
        }
        m_menuName = sceneName;
        ShowMenu();
    }

    public void ShowMenu()
    {
        if (string.IsNullOrEmpty(m_menuName) || m_CurrentStackScreen.Contains(m_menuName))
        {
            return;
        }

        m_isMenuWanted = true;
        string menuName = m_menuName;
        WithScene(menuName, root =>
        {
            if (m_isMenuWanted && menuName == m_menuName && !m_CurrentStackScreen.Contains(menuName))
            {
                m_CurrentStackScreen.Add(menuName);
                ShowScene(root, null, null, null);
            }
        });
    }

    public void HideMenu()
    {
        m_isMenuWanted = false;
        if (m_menuName != null && m_CurrentStackScreen.Remove(m_menuName))
        {
            HideScene(m_menuName);
        }
    }

    // Loads a scene and keeps it hidden until it is shown; a loaded one stays as it is.
    public void PreLoadScene(string sceneName)
    {
        WithScene(sceneName, root => { });
    }

    // Destroys every loaded scene that is hidden, except the ones named (kept for later).
    public void DestroyInactiveScenes(params string[] sceneNames)
    {
        foreach (KeyValuePair<string, GameObject> pair in new List<KeyValuePair<string, GameObject>>(m_scenes))
        {
            string sceneName = pair.Key;
            GameObject root = pair.Value;
            if (Array.IndexOf(sceneNames, sceneName) >= 0 || (root != null && (root.activeSelf || IsWanted(sceneName))))
            {
                continue;
            }

            m_scenes.Remove(sceneName);
            if (root != null)
            {
                m_destroyedRoots.Add(root);
                Destroy(root);
            }
        }
    }

    private void ShowScreen(string sceneName, object data, SSCallBackDelegate onActive, SSCallBackDelegate onDeactive)
    {
        m_pendingScreens.Add(sceneName);
        WithScene(sceneName, root =>
        {
            // Dropped when another Screen call came first.
            if (m_pendingScreens.Remove(sceneName))
            {
                if (!m_CurrentStackScreen.Contains(sceneName))
                {
                    m_CurrentStackScreen.Add(sceneName);
                }
                ShowScene(root, data, onActive, onDeactive);
            }
        });
    }

    private bool IsWanted(string sceneName)
    {
        return m_CurrentStackScreen.Contains(sceneName) || m_StackPopUp.Contains(sceneName)
            || (m_isLoadingShown && sceneName == m_LoadingSceneName);
    }

    private static bool IsInside(Transform t, Transform root)
    {
        for (; t != null; t = t.parent)
        {
            if (t == root)
            {
                return true;
            }
        }
        return false;
    }

    // Activates the scene's root (OnEnable), then OnSet, OnShow and onActive.
    private void ShowScene(GameObject root, object data, SSCallBackDelegate onActive, SSCallBackDelegate onDeactive)
    {
        SSController ctrl = root.GetComponent<SSController>();
        if (ctrl != null)
        {
            ctrl.OnActive = onActive;
            ctrl.OnDeactive = onDeactive;
        }

        root.SetActive(true);

        if (ctrl != null)
        {
            ctrl.OnSet(data);
            ctrl.OnShow();
            if (ctrl.OnActive != null)
            {
                ctrl.OnActive(ctrl);
            }
        }
    }

    // OnHide, then deactivates the root (OnDisable), then the controller's OnDeactive.
    private void HideScene(string sceneName)
    {
        GameObject root = GetScene(sceneName);
        if (root == null || !root.activeSelf)
        {
            return;
        }

        SSController ctrl = root.GetComponent<SSController>();
        if (ctrl != null)
        {
            ctrl.OnHide();
        }

        root.SetActive(false);

        if (ctrl != null && ctrl.OnDeactive != null)
        {
            ctrl.OnDeactive(ctrl);
        }
    }

    // Runs the action with the scene's root, loading the scene first when it is not there yet.
    private void WithScene(string sceneName, Action<GameObject> then)
    {
        GameObject root = GetScene(sceneName);
        if (root != null)
        {
            then(root);
            return;
        }

        PendingLoad load;
        if (m_loads.TryGetValue(sceneName, out load))
        {
            load.then.Add(then);
            return;
        }

        load = new PendingLoad();
        load.before = new HashSet<GameObject>(EngineHost.AllGameObjects);
        load.then.Add(then);
        m_loads[sceneName] = load;
        Application.LoadLevelAdditive(sceneName);
        // A load asked for inside a frame completes at its end; CheckLoads runs again before the next frame.
        CheckLoads(false);
    }

    private void OnBeforeUpdate()
    {
        if (this == null)
        {
            EngineHost.BeforeUpdate -= OnBeforeUpdate;
            return;
        }
        if (m_loads.Count > 0)
        {
            CheckLoads(true);
        }
    }

    private void CheckLoads(bool isFrameStart)
    {
        foreach (KeyValuePair<string, PendingLoad> pair in new List<KeyValuePair<string, PendingLoad>>(m_loads))
        {
            string sceneName = pair.Key;
            PendingLoad load = pair.Value;
            GameObject root = FindRoot(sceneName, null) ?? FindRoot(sceneName, load.before);
            if (root == null)
            {
                if (isFrameStart && !load.warned)
                {
                    load.warned = true;
                    Debug.LogWarning("SSSceneManager: scene " + sceneName + " has no root object named like it");
                }
                continue;
            }

            m_loads.Remove(sceneName);
            m_scenes[sceneName] = root;
            foreach (Action<GameObject> then in load.then)
            {
                if (!isFrameStart)
                {
                    then(root);
                    continue;
                }
                try
                {
                    then(root);
                }
                catch (Exception e)
                {
                    EngineHost.Report(e);
                }
            }

            // Loaded but not shown (a preload, or a show that was called off): kept hidden.
            if (root != null && root.activeSelf && !IsWanted(sceneName))
            {
                root.SetActive(false);
            }
        }
    }

    // The scene's root: cached, else a root object already in the world named like the scene.
    private GameObject GetScene(string sceneName)
    {
        GameObject root;
        if (m_scenes.TryGetValue(sceneName, out root))
        {
            if (root != null)
            {
                return root;
            }
            m_scenes.Remove(sceneName);
        }

        root = FindRoot(sceneName, null);
        if (root != null)
        {
            m_scenes[sceneName] = root;
        }
        return root;
    }

    // A live root object named like the scene; with a set of older objects, instead the first newer root
    // that carries an SSController and is no other scene's.
    private GameObject FindRoot(string sceneName, HashSet<GameObject> before)
    {
        foreach (GameObject go in EngineHost.AllGameObjects)
        {
            if (go == null || go.transform.parent != null || m_destroyedRoots.Contains(go))
            {
                continue;
            }

            if (before == null)
            {
                if (go.name == sceneName)
                {
                    return go;
                }
            }
            else if (!before.Contains(go) && !m_scenes.ContainsValue(go) && !m_loads.ContainsKey(go.name)
                && go.GetComponent<SSController>() != null)
            {
                Debug.LogWarning("SSSceneManager: scene " + sceneName + " taken to be its new root " + go.name);
                return go;
            }
        }
        return null;
    }
}
