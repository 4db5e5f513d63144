// Stand-in for Unity (UnityEngine.SceneManagement): one implicit scene (there are no scene files). Not the real engine.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public GameObject[] GetRootGameObjects()
        {
            var list = new List<GameObject>();
            foreach (Transform r in PlayerLoop.Roots) if (!r.m_GameObject.m_DontDestroy) list.Add(r.m_GameObject);
            return list.ToArray();
        }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => default;
    }
}
