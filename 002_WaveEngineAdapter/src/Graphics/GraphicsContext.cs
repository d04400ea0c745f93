using Android.Content;
using Android.Util;
using OpenTK;
using OpenTK.Platform.Android;
using WaveEngine.Common.Graphics;
using Android.Opengl;
using Android.Net;

using System.Collections.Concurrent;

namespace WaveEngine.Adapter.Graphics
{
}
