// Stand-in for Xffect (not its code): XffectCache, a pool of the effects held as its children, handed out by object name.
using System.Collections.Generic;
using UnityEngine;

namespace Xft
{
    public class XffectCache : MonoBehaviour
    {
        readonly Dictionary<string, List<XffectComponent>> pool = new Dictionary<string, List<XffectComponent>>();
        readonly HashSet<XffectComponent> known = new HashSet<XffectComponent>();

        void Awake() { Collect(); }

        // The child effects (also ones added after Awake) join the pool; they wait switched off until handed out.
        void Collect()
        {
            foreach (Transform child in transform)
            {
                XffectComponent effect = child.GetComponent<XffectComponent>();
                if (effect == null || !known.Add(effect)) continue;
                if (!pool.TryGetValue(child.name, out List<XffectComponent> list)) pool[child.name] = list = new List<XffectComponent>();
                list.Add(effect);
                child.gameObject.SetActive(false);
            }
        }

        // An idle (switched-off) effect of that name, or a new copy of one when all are in use; null if none has that name.
        public XffectComponent GetEffect(string eftName)
        {
            Collect();
            if (!pool.TryGetValue(eftName, out List<XffectComponent> list)) { Debug.LogError("XffectCache: no effect named " + eftName); return null; }
            list.RemoveAll(e => e == null);
            if (list.Count == 0) { Debug.LogError("XffectCache: no effect named " + eftName); return null; }
            foreach (XffectComponent e in list) if (!e.gameObject.activeSelf) return e;
            XffectComponent copy = Instantiate(list[0], transform);
            copy.gameObject.name = eftName;
            copy.gameObject.SetActive(false);
            list.Add(copy);
            known.Add(copy);
            return copy;
        }
    }
}
