// Stand-in for the Perlin noise script; gradient noise of our own over a seeded permutation table.
using System;

public class Perlin
{
	private const int Seed = 1971;

	private readonly int[] perm = new int[512];

	public Perlin()
	{
		int[] p = new int[256];
		for (int i = 0; i < 256; i++)
			p[i] = i;
		Random random = new Random(Seed);
		for (int i = 255; i > 0; i--)
		{
			int j = random.Next(i + 1);
			int t = p[i];
			p[i] = p[j];
			p[j] = t;
		}
		for (int i = 0; i < 512; i++)
			perm[i] = p[i & 255];
	}

	public float Noise(float x, float y, float z)
	{
		int xi = (int) Math.Floor(x);
		int yi = (int) Math.Floor(y);
		int zi = (int) Math.Floor(z);
		float xf = x - xi, yf = y - yi, zf = z - zi;
		int X = xi & 255, Y = yi & 255, Z = zi & 255;
		float u = Fade(xf), v = Fade(yf), w = Fade(zf);

		float x00 = Lerp(u, Corner(X, Y, Z, xf, yf, zf), Corner(X + 1, Y, Z, xf - 1, yf, zf));
		float x10 = Lerp(u, Corner(X, Y + 1, Z, xf, yf - 1, zf), Corner(X + 1, Y + 1, Z, xf - 1, yf - 1, zf));
		float x01 = Lerp(u, Corner(X, Y, Z + 1, xf, yf, zf - 1), Corner(X + 1, Y, Z + 1, xf - 1, yf, zf - 1));
		float x11 = Lerp(u, Corner(X, Y + 1, Z + 1, xf, yf - 1, zf - 1), Corner(X + 1, Y + 1, Z + 1, xf - 1, yf - 1, zf - 1));
		float n = Lerp(w, Lerp(v, x00, x10), Lerp(v, x01, x11));
		return Math.Clamp(n, -1f, 1f);
	}

	// The gradient of a lattice corner (one of the 12 cube edge directions) dotted with the offset from it.
	private float Corner(int X, int Y, int Z, float dx, float dy, float dz)
	{
		int h = perm[perm[perm[X] + Y] + Z] % 12;
		float a = h < 4 || h >= 8 ? dx : dy;
		float b = h < 4 ? dy : dz;
		return ((h & 1) == 0 ? a : -a) + ((h & 2) == 0 ? b : -b);
	}

	private static float Fade(float t)
	{
		return t * t * t * (t * (t * 6 - 15) + 10);
	}

	private static float Lerp(float t, float a, float b)
	{
		return a + t * (b - a);
	}
}
