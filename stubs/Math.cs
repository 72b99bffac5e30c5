/*
 * Stand-in for the Unity engine, not Unity itself: the vector, rotation, colour and rectangle
 * values and the math helpers that the game scripts use.
 */
using System;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float p_x, float p_y, float p_z)
		{
			x = p_x;
			y = p_y;
			z = p_z;
		}

		public static Vector3 forward
		{
			get { return new Vector3(0, 0, 1); }
		}

		public static Vector3 operator +(Vector3 p_a, Vector3 p_b)
		{
			return new Vector3(p_a.x + p_b.x, p_a.y + p_b.y, p_a.z + p_b.z);
		}

		public static Vector3 operator -(Vector3 p_a, Vector3 p_b)
		{
			return new Vector3(p_a.x - p_b.x, p_a.y - p_b.y, p_a.z - p_b.z);
		}

		public static Vector3 operator *(Vector3 p_vector, float p_factor)
		{
			return new Vector3(p_vector.x * p_factor, p_vector.y * p_factor, p_vector.z * p_factor);
		}

		public static Vector3 operator *(float p_factor, Vector3 p_vector)
		{
			return p_vector * p_factor;
		}
	}

	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float p_x, float p_y)
		{
			x = p_x;
			y = p_y;
		}
	}

	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float p_x, float p_y, float p_z, float p_w)
		{
			x = p_x;
			y = p_y;
			z = p_z;
			w = p_w;
		}

		public static Quaternion identity
		{
			get { return new Quaternion(0, 0, 0, 1); }
		}

		/// <summary>
		/// The turn by p_angle degrees around p_axis (a unit vector).
		/// </summary>
		public static Quaternion AngleAxis(float p_angle, Vector3 p_axis)
		{
			float half = p_angle * Mathf.Deg2Rad * 0.5f;
			Vector3 axis = p_axis * Mathf.Sin(half);
			return new Quaternion(axis.x, axis.y, axis.z, Mathf.Cos(half));
		}

		public static Quaternion operator *(Quaternion p_a, Quaternion p_b)
		{
			return new Quaternion(
				p_a.w * p_b.x + p_a.x * p_b.w + p_a.y * p_b.z - p_a.z * p_b.y,
				p_a.w * p_b.y - p_a.x * p_b.z + p_a.y * p_b.w + p_a.z * p_b.x,
				p_a.w * p_b.z + p_a.x * p_b.y - p_a.y * p_b.x + p_a.z * p_b.w,
				p_a.w * p_b.w - p_a.x * p_b.x - p_a.y * p_b.y - p_a.z * p_b.z);
		}
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float p_r, float p_g, float p_b, float p_a)
		{
			r = p_r;
			g = p_g;
			b = p_b;
			a = p_a;
		}

		public static Color black
		{
			get { return new Color(0, 0, 0, 1); }
		}

		public static Color white
		{
			get { return new Color(1, 1, 1, 1); }
		}
	}

	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float p_x, float p_y, float p_width, float p_height)
		{
			x = p_x;
			y = p_y;
			width = p_width;
			height = p_height;
		}

		public float xMax
		{
			get { return x + width; }
		}

		public float yMax
		{
			get { return y + height; }
		}
	}

	public static class Mathf
	{
		public const float Deg2Rad = (float)(Math.PI / 180);

		public static float Sin(float p_angle)
		{
			return (float)Math.Sin(p_angle);
		}

		public static float Cos(float p_angle)
		{
			return (float)Math.Cos(p_angle);
		}

		/// <summary>
		/// From p_a to p_b as p_t goes from 0 to 1; p_t is clamped to that range.
		/// </summary>
		public static float Lerp(float p_a, float p_b, float p_t)
		{
			return p_a + (p_b - p_a) * Math.Clamp(p_t, 0f, 1f);
		}
	}
}
