/*
 * An asset holding an inspector-editable array of string key/value pairs; nothing here checks that
 * keys are unique.
 */
using System;
using UnityEngine;

namespace UnityCommon.UI
{
    [Serializable]
    public class NameTuple
    {
        public string Key;
        public string Value;
    }

    [CreateAssetMenu(fileName = "name_sundry", menuName = "ScriptableObjects/NameSundry")]
    public class NameSundry : ScriptableObject
    {
        public NameTuple[] tuples;
    }
}
