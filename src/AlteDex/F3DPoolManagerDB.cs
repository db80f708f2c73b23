/*
 * Unity asset that stores a list of pool names, a list of pool containers and a "default" name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AlteDex
{
     [Serializable()]
     public class F3DPoolManagerDB : ScriptableObject
     {
          public List<string> poolsName;
          public List<F3DPoolContainer> pools;
          public string namer = "default";
     }
}
