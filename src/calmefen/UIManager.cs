/*
 * Declares per-view layer and duplicate-open settings as a class attribute, and keeps a prefab
 * root path used to build full prefab paths. UIManagerConfig state is read and written through
 * GameEntry.GetInstance, so SetPrefabPath changes what later calls on that instance return.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using calmefen.Base;

namespace calmefen
{
    /// <summary>
    /// 界面层级以及是否允许重复打开
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class UILayerAttribute : Attribute
    {
        /// <summary>
        /// Constructors that omit these fields leave the layer at 0 and allowedDuplicate at false.
        /// </summary>
        public int layerIndex;
        public bool allowedDuplicate;

        public UILayerAttribute() { }
        public UILayerAttribute(int layerIndex) { this.layerIndex = layerIndex; }
        public UILayerAttribute(int layerIndex, bool allowedDuplicate) { this.layerIndex = layerIndex; this.allowedDuplicate = allowedDuplicate; }
        public UILayerAttribute(bool allowedDuplicate) { this.allowedDuplicate = allowedDuplicate; }
    }

    public class UIManagerConfig
    {
        private string _prefabPath = "Assets/Resources/";

        /// <summary>
        /// 获取完整的资源地址，要带点的地址
        /// </summary>
        public static string GetFullPrefabPath(string key)
        {
            UIManagerConfig uIManagerConfig = GameEntry.GetInstance<UIManagerConfig>();
            // KeyToPath runs on the joined string, so every dot becomes a slash, including any dot
            // in the prefix or in a file extension; the key "Login.LoginView" gives a path ending
            // in "Login/LoginView".
            string result = KeyToPath(FileHelper.ContactPath(uIManagerConfig._prefabPath, key));
            return result;
        }

        /// <summary>
        /// 将地址中的点替换为路径分隔符
        /// </summary>
        public static string KeyToPath(string key)
        {
            // A null key throws NullReferenceException here.
            return key.Replace('.', '/');
        }

        /// <summary>
        /// 设置prefab的路径
        /// </summary>
        public static void SetPrefabPath(string path)
        {
            var v = GameEntry.GetInstance<UIManagerConfig>();
            v._prefabPath = path;
        }

        public static string GetPrefabPath()
        {
            UIManagerConfig v = GameEntry.GetInstance<UIManagerConfig>();
            return v._prefabPath;
        }
    }
}
