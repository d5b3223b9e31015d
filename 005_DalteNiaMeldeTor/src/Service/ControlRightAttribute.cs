/*
 * Defines four ring levels, numbered 0 to 3, and an attribute that tags code with one of them.
 */
using System;

namespace DalteNia.MeldeTor.Service
{
    public enum EControlRight
    {
        eRing0  = 00,
        eRing1,
        eRing2,
        eRing3
    }

    public class ControlRightAttribute : Attribute
    {
        public EControlRight Right { get; set; }
    }
}
