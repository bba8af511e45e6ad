/*
 * Declares an attribute that carries a title and a set of key codes. It also declares a behaviour
 * that holds a list of bind records, each pairing a target component and method name with keys and
 * a display string.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// With no AttributeUsage given, the attribute may be placed on any target. Its title and keyCodes
/// are set only through the constructor.
/// </summary>
public class BindTester : System.Attribute
{
    public BindTester(string _title, KeyCode[] _keyCodes)
    {
        title = _title;
        keyCodes = _keyCodes;
    }

    public string title { get; private set; }
    public KeyCode[] keyCodes { get; private set; }
}

public class KeyBinderBehavior : MonoBehaviour
{
    struct BindInfo
    {
        public string title;
        public MonoBehaviour target;
        public string methodName;
        public KeyCode[] keyCodes;
        public string keyCodeString;
    }

    List<BindInfo> bindInfos = new List<BindInfo>();
}
