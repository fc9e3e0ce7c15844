using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using LitJson;

namespace calmefen
{
    /// <summary>
    /// One step of a behaviour tree. True means the step is done; false means it is not (yet),
    /// and its tree waits on it until the next run.
    /// </summary>
    public interface ITreeProcess
    {
        bool Process(BehaviourTree tree);
    }

    /// <summary>
    /// A node of a behaviour tree. A "sequence" runs its children in order and waits at the first
    /// one not done; a "selector" is done with the first child that is done, and keeps to a child
    /// sequence once that has started. Parameters belong to the whole tree.
    /// </summary>
    public class BehaviourTree
    {
        private readonly List<object> _children = new List<object>();
        private BehaviourRootTree _root;
        private bool _isSelector;
        private int _current;

        public string name { get; private set; }

        public bool HasParameter(object key)
        {
            return _root._parameters.ContainsKey(key);
        }

        public object GetParameter(object key)
        {
            object value;
            return _root._parameters.TryGetValue(key, out value) ? value : null;
        }

        /// <summary>
        /// Stores the value and runs the tree with it.
        /// </summary>
        public void SetParameter(object key, object value)
        {
            _root._parameters[key] = value;
            _root.Run();
        }

        /// <summary>
        /// Ends the current pass: every node starts over and the parameters are cleared.
        /// </summary>
        public void DoneAllProcess()
        {
            _root._parameters.Clear();
            _root.Reset();
        }

        protected void Build(JsonData node, BehaviourRootTree root)
        {
            _root = root;
            _children.Clear();
            name = node.Keys.Contains("name") ? (string)node["name"] : string.Empty;
            _isSelector = node.Keys.Contains("type") && (string)node["type"] == "selector";
            if (node.Keys.Contains("children"))
            {
                JsonData children = node["children"];
                for (int i = 0; i < children.Count; i++)
                {
                    JsonData child = children[i];
                    if (child.Keys.Contains("process"))
                    {
                        string typeName = (string)child["process"];
                        Type type = Type.GetType(typeName);
                        if (type == null || !typeof(ITreeProcess).IsAssignableFrom(type))
                        {
                            Log.Error("BehaviourTree: no process named " + typeName + " in " + name);
                            continue;
                        }
                        _children.Add(Activator.CreateInstance(type));
                    }
                    else
                    {
                        BehaviourTree subtree = new BehaviourTree();
                        subtree.Build(child, root);
                        _children.Add(subtree);
                    }
                }
            }
            Reset();
        }

        protected void Reset()
        {
            _current = _isSelector ? -1 : 0;
            foreach (object child in _children)
            {
                BehaviourTree subtree = child as BehaviourTree;
                if (subtree != null)
                {
                    subtree.Reset();
                }
            }
        }

        protected bool RunNode()
        {
            if (_isSelector)
            {
                if (_current >= 0)
                {
                    if (!RunChild(_current))
                    {
                        return false;
                    }
                    _current = -1;
                    return true;
                }
                for (int i = 0; i < _children.Count; i++)
                {
                    if (RunChild(i))
                    {
                        return true;
                    }
                    BehaviourTree subtree = _children[i] as BehaviourTree;
                    if (subtree != null && subtree.IsRunning)
                    {
                        _current = i;
                        return false;
                    }
                }
                return false;
            }
            for (; _current < _children.Count; _current++)
            {
                if (!RunChild(_current))
                {
                    return false;
                }
            }
            _current = 0;
            return true;
        }

        protected void Print(StringBuilder text, int depth)
        {
            text.Append(' ', depth * 2).Append(name).Append(_isSelector ? " (selector)" : " (sequence)").AppendLine();
            foreach (object child in _children)
            {
                BehaviourTree subtree = child as BehaviourTree;
                if (subtree != null)
                {
                    subtree.Print(text, depth + 1);
                }
                else
                {
                    text.Append(' ', depth * 2 + 2).Append(child.GetType().Name).AppendLine();
                }
            }
        }

        private bool IsRunning
        {
            get { return _isSelector ? _current >= 0 : _current > 0; }
        }

        private bool RunChild(int index)
        {
            ITreeProcess process = _children[index] as ITreeProcess;
            return process != null ? process.Process(this) : ((BehaviourTree)_children[index]).RunNode();
        }
    }

    /// <summary>
    /// The top of a tree loaded from a JSON file of nodes: {"name", "type": "sequence" or
    /// "selector", "children": [...]}, a step being {"process": "ProcessClassName"}. A pass that
    /// finishes ends as DoneAllProcess does.
    /// </summary>
    public class BehaviourRootTree : BehaviourTree
    {
        internal readonly Dictionary<object, object> _parameters = new Dictionary<object, object>();

        /// <summary>
        /// Replaces this tree with the file's and returns it.
        /// </summary>
        public BehaviourRootTree LoadFromJsonPath(string path)
        {
            _parameters.Clear();
            if (!File.Exists(path))
            {
                Log.Error("BehaviourRootTree LoadFromJsonPath: not find path=" + path);
                Build(new JsonData(), this);
                return this;
            }
            Build(JsonMapper.ToObject(File.ReadAllText(path)), this);
            return this;
        }

        public void PrintAllChildren()
        {
            StringBuilder text = new StringBuilder();
            Print(text, 0);
            UnityEngine.Debug.Log(text.ToString());
        }

        internal void Run()
        {
            if (RunNode())
            {
                DoneAllProcess();
            }
        }
    }
}
