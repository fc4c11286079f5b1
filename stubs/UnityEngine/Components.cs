// Stand-in of the Unity engine (UnityEngine): camera, textures, sprites, renderers, audio and physics.
// There is no renderer, audio device or physics engine here: cameras only map points, textures are
// blank, and 2D bodies only move by their velocity and gravity (the host reports collisions).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	/// <summary>An orthographic camera; its aspect is the host's screen.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		float aspect { get { return (float)Screen.width / Screen.height; } }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * orthographicSize * aspect, c.y + (p.y / Screen.height * 2 - 1) * orthographicSize, c.z + p.z);
		}

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(((p.x - c.x) / (orthographicSize * aspect) + 1) / 2, ((p.y - c.y) / orthographicSize + 1) / 2, p.z - c.z);
		}
	}

	public enum TextureFormat { RGB24, ARGB32 }

	/// <summary>A blank texture: ReadPixels reads a black screen, EncodeToPNG writes a valid PNG of its size.</summary>
	public class Texture2D : Object
	{
		public int width { get; private set; }
		public int height { get; private set; }

		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }

		public byte[] EncodeToPNG()
		{
			MemoryStream raw = new MemoryStream();
			using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Fastest, true))
				for (int row = 0; row < height; row++) z.Write(new byte[1 + width * 3], 0, 1 + width * 3);
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] header = new byte[13];
			BigEndian(header, 0, width); BigEndian(header, 4, height);
			header[8] = 8; header[9] = 2;
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		/// <summary>Takes the PNG's size from its header; false when the data is not a PNG.</summary>
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
			width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
			height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			return true;
		}

		static void BigEndian(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] b = new byte[12 + data.Length];
			BigEndian(b, 0, data.Length);
			Encoding.ASCII.GetBytes(type, 0, 4, b, 4);
			data.CopyTo(b, 8);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8 + data.Length; i++)
			{
				crc ^= b[i];
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			BigEndian(b, 8 + data.Length, (int)~crc);
			s.Write(b, 0, b.Length);
		}
	}

	public class Sprite : Object
	{
		public Rect rect { get; private set; }
		public Texture2D texture { get; private set; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect }; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
	}
	public class MeshRenderer : Renderer { }
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class AudioClip : Object { }

	/// <summary>No audio device: a source only keeps its settings.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		public void Stop() { }
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	public class Collider2D : Behaviour { }
	public class BoxCollider2D : Collider2D { }

	/// <summary>Moves by its velocity and gravity each fixed step; nothing collides.</summary>
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float gravityScale = 1;
		public bool isKinematic;

		public void AddForce(Vector2 force) { velocity = velocity + force * Time.fixedDeltaTime; }

		void FixedUpdate()
		{
			if (isKinematic) return;
			velocity = velocity + new Vector2(0, -9.81f) * (gravityScale * Time.fixedDeltaTime);
			transform.position = transform.position + (Vector3)(velocity * Time.fixedDeltaTime);
		}
	}

	public class Joint2D : Behaviour
	{
		public Rigidbody2D connectedBody;
	}
	public class SpringJoint2D : Joint2D { }
	public class HingeJoint2D : Joint2D { }

	/// <summary>The host makes one to report a 2D collision.</summary>
	public class Collision2D
	{
		public GameObject gameObject { get; private set; }
		public Collision2D(GameObject other) { gameObject = other; }
	}

	public static class Physics
	{
		/// <summary>Enabled 3D box colliders on active objects whose world box the sphere touches.</summary>
		public static Collider[] OverlapSphere(Vector3 centre, float radius)
		{
			List<Collider> hits = new List<Collider>();
			foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
			{
				if (!box.enabled) continue;
				Vector3 scale = box.transform.lossyScale;
				Vector3 mid = box.transform.position + Vector3.Scale(box.center, scale);
				Vector3 half = Vector3.Scale(box.size, scale) * 0.5f;
				Vector3 d = new Vector3(Gap(centre.x, mid.x, half.x), Gap(centre.y, mid.y, half.y), Gap(centre.z, mid.z, half.z));
				if (d.magnitude <= radius) hits.Add(box);
			}
			return hits.ToArray();
		}

		static float Gap(float p, float mid, float half) { return Math.Max(0, Math.Abs(p - mid) - Math.Abs(half)); }
	}
}
