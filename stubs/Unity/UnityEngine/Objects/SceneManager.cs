// Stand-in for Unity (UnityEngine.SceneManagement): one implicit scene; there are no scene files, so loading a scene
// only destroys the objects not kept by DontDestroyOnLoad. Not the real engine.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal string m_Name;
        internal int m_Index;
        internal bool m_DontDestroyOnLoad;
        public string name => m_DontDestroyOnLoad ? "DontDestroyOnLoad" : m_Name ?? "Main";
        public int buildIndex => m_Index;
        public bool isLoaded => true;
        public bool IsValid() => true;
        public int rootCount => GetRootGameObjects().Length;
        public GameObject[] GetRootGameObjects()
        {
            var list = new List<GameObject>();
            foreach (Transform r in PlayerLoop.Roots) if (r.m_GameObject.m_DontDestroy == m_DontDestroyOnLoad) list.Add(r.m_GameObject);
            return list.ToArray();
        }
    }

    public static class SceneManager
    {
        static Scene s_Active;
        public static Scene GetActiveScene() => s_Active;
        public static void LoadScene(string sceneName) => Load(sceneName, -1);
        public static void LoadScene(int sceneBuildIndex) => Load(null, sceneBuildIndex);
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            Load(sceneName, -1);
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }
        static void Load(string name, int index)
        {
            foreach (GameObject go in s_Active.GetRootGameObjects()) Object.Destroy(go);
            s_Active = new Scene { m_Name = name, m_Index = index };
        }
    }
}
