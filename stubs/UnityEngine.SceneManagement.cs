// Stand-in for Unity's scene loading (UnityEngine.SceneManagement): the host registers how each scene
// of the build is made; a load at the end of the frame destroys all but the DontDestroyOnLoad objects
// and makes the new scene.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static readonly Dictionary<string, Action> scenesInBuild = new Dictionary<string, Action>();
        public static string activeSceneName { get; private set; }

        public static void LoadScene(string sceneName)
        {
            EngineLoop.sceneToLoad = sceneName;
        }

        internal static void Build(string sceneName)
        {
            activeSceneName = sceneName;
            scenesInBuild[sceneName]();
        }
    }
}
