/*
 * An empty attribute with a parameterless constructor and no data.
 */
using System;

namespace Android.App
{
    public class Activity : System.Attribute
    {
        public Activity()
        {
        }
    }
}
