// Stand-in for Unity's physics, sound (printed) and pictures (a camera renders its background colour).
using System;
using System.IO;
using System.Linq;
using StbImageWriteSharp;

namespace UnityEngine;

public class SphereCollider : Component
{
    public float radius = 0.5f;

    public Vector3 ClosestPoint(Vector3 position)
    {
        var offset = position - transform.position;
        var distance = offset.magnitude;
        return distance <= radius ? position : transform.position + offset * (radius / distance);
    }
}

public static class Physics
{
    public static SphereCollider[] OverlapSphere(Vector3 position, float radius)
    {
        // Tests only sphere colliders, by centre distance against the sum of radii; Unity tests
        // every collider shape.
        return Object.FindObjectsOfType<SphereCollider>().Where(c => Vector3.Distance(c.transform.position, position) <= c.radius + radius).ToArray();
    }
}

public class Rigidbody : Component
{
    public Vector3 velocity;

    private bool _sleeping;

    public bool IsSleeping()
    {
        return _sleeping;
    }

    internal void Step()
    {
        if (_sleeping)
        {
            return;
        }
        velocity += new Vector3(0, -9.81f, 0) * Time.deltaTime;
        var position = transform.position + velocity * Time.deltaTime;
        // The ground is only the plane y = 0, and a body that reaches it sleeps for good; Unity
        // collides with any collider and wakes sleeping bodies.
        if (position.y <= 0)
        {
            position.y = 0;
            velocity = new Vector3();
            _sleeping = true;
        }
        transform.position = position;
    }
}

public class AudioClip : Object
{
}

public class AudioSource : Component
{
    public AudioClip clip;
    public float volume = 1f;

    public void Play()
    {
        Console.WriteLine("[sound] " + clip.name);
    }

    public void PlayOneShot(AudioClip clip, float volumeScale)
    {
        Console.WriteLine("[sound] " + clip.name);
    }

    public void Stop()
    {
        Console.WriteLine("[sound] stop");
    }
}

public enum DepthTextureMode
{
    None,
    Depth
}

public class Camera : Component
{
    public DepthTextureMode depthTextureMode;
    public Color backgroundColor;
    public RenderTexture targetTexture;

    public void Render()
    {
        // Draws nothing but the background colour, unlike Unity, which renders the scene's
        // objects.
        Array.Fill(targetTexture.Pixels, backgroundColor);
    }
}

public static class Screen
{
    public static int width = 640;
    public static int height = 360;
}

public class Texture : Object
{
    internal readonly Color[] Pixels;

    public readonly int width;
    public readonly int height;

    internal Texture(int width, int height)
    {
        this.width = width;
        this.height = height;
        Pixels = new Color[width * height];
    }
}

public class RenderTexture : Texture
{
    public static RenderTexture active;

    public RenderTexture(int width, int height, int depth) : base(width, height)
    {
    }
}

public enum TextureFormat
{
    RGB24
}

public class Texture2D : Texture
{
    public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : base(width, height)
    {
    }

    public void ReadPixels(Rect source, int destX, int destY)
    {
        for (var y = 0; y < source.height; y++)
        {
            Array.Copy(RenderTexture.active.Pixels, (int)(source.y + y) * RenderTexture.active.width + (int)source.x,
                       Pixels, (destY + y) * width + destX, (int)source.width);
        }
    }
}

public static class ImageConversion
{
    public static byte[] EncodeToPNG(Texture2D tex)
    {
        var data = new byte[tex.width * tex.height * 3];
        for (var i = 0; i < tex.Pixels.Length; i++)
        {
            // Row 0 is the bottom of a texture and the top of a PNG
            var color = tex.Pixels[(tex.height - 1 - i / tex.width) * tex.width + i % tex.width];
            data[i * 3] = (byte)(color.r * 255);
            data[i * 3 + 1] = (byte)(color.g * 255);
            data[i * 3 + 2] = (byte)(color.b * 255);
        }
        var stream = new MemoryStream();
        new ImageWriter().WritePng(data, tex.width, tex.height, ColorComponents.RedGreenBlue, stream);
        return stream.ToArray();
    }
}
