/*
 * Enumerates two kinds, Uniform (0) and Attribute (1), using the default underlying int values.
 */
using System;
using WaveEngine.Common.Math;
using WaveEngine.Common.Graphics;
using OpenTK.Graphics.ES20;
using Android.Opengl;
using Java.Nio;
using Stream = System.IO.Stream;
using Java.IO;

namespace WaveEngine.Adapter.Graphics
{
    public enum AttributeType
    {
        Uniform,
        Attribute
    }
}
