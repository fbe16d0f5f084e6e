/*
 * Holds a path read from text and samples it by distance along it. Load fills control points and
 * their cumulative distances. GetPosOnPath finds the segment that holds a distance and evaluates a
 * Catmull-Rom curve there. The first and last points act only as outer neighbours, so startPos and
 * endPos are the second and second-to-last points.
 */
using UnityEngine;
using System;
using System.Globalization;

public class RaceTrack
{
	float				_totlen;
	int					_subdivide;
	float 				_groundOffset;

	Vector3[]			_cvs;
	float[]				_cvdis;

	public Vector3 startPos
	{
		get { return _cvs[1]; }
	}

	public Vector3 endPos
	{
		get { return _cvs[_cvs.Length - 2]; }
	}

	public float totlen
	{
		get { return _totlen; }
	}

	public int subdivide
	{
		get { return _subdivide; }
	}

	public float groundOffset
	{
		get { return _groundOffset; }
	}

	public void GetPosOnPathByRatio(float ratio, out Vector3 pos, out Vector3 dir)
	{		
		GetPosOnPath(ratio * _totlen, out pos, out dir);		
	}

	public void GetPosOnPath(float dis, out Vector3 pos, out Vector3 dir)
	{		
		// Distances at or below 0, or at or above totlen, clamp to the start or end point, with
		// the direction taken from the outer point.
		if (dis <= 0)
		{
			pos = _cvs[1];
			dir = (pos - _cvs[0]).normalized;
			return;
		}
		
		pos = _cvs[_cvs.Length - 2];
		dir = (_cvs[_cvs.Length - 1] - pos).normalized;
		if (dis >= _totlen)
			return;		

		for (int i = _cvdis.Length - 1, j = 2; j < i; j++)
		{			
			// Finds the segment whose cumulative distances bracket dis and interpolates between
			// points j-1 and j by the fraction of that span.
			if (dis > _cvdis[j - 1] && dis <= _cvdis[j])
			{
				float t = (dis - _cvdis[j - 1]) / (_cvdis[j] - _cvdis[j - 1]);
				pos = interpolate(t, ref _cvs[j - 2], ref _cvs[j - 1], ref _cvs[j], ref _cvs[j + 1]);

				// The direction comes from a second sample 0.05 percent of totlen further on, e.g.
				// 0.5 ahead for a length of 1000, which may fall in the next segment.
				dis += _totlen * 0.0005f;

				if (dis > _totlen)
				{
					dir = (_cvs[_cvs.Length - 1] - pos).normalized;
				}
				else if (dis > _cvdis[j])
				{
					t = (dis - _cvdis[j]) / (_cvdis[j + 1] - _cvdis[j]);
					Vector3 p2 = interpolate(t, ref _cvs[j - 1], ref _cvs[j], ref _cvs[j + 1], ref _cvs[j + 2]);					
					dir = (p2 - pos).normalized;
				}
				else
				{
					t = (dis - _cvdis[j - 1]) / (_cvdis[j] - _cvdis[j - 1]);
					Vector3 p2 = interpolate(t, ref _cvs[j - 2], ref _cvs[j - 1], ref _cvs[j], ref _cvs[j + 1]);					
					dir = (p2 - pos).normalized;
				}

				return;
			}
		}
	}

	Vector3 interpolate(float t, ref Vector3 P0, ref Vector3 P1, ref Vector3 P2, ref Vector3 P3)
	{
		Vector3 p = 2.0f * P1;
		p += (P2 - P0) * t;		
		p += (2.0f * P0 - 5.0f * P1 + 4 * P2 - P3) * t * t;		
		p += (-P0 + 3.0f * P1 - 3.0f * P2 + P3) * t * t * t;
		return 0.5f * p;
	}

	public bool Load(string s)
	{	
		// Tokens are: one unread entry, the point count, subdivide, total length and ground
		// offset, then x, y, z and cumulative distance for each point. For example, 10 points need
		// 45 tokens; any other count returns false with no state changed.
		string[] list = s.Split(new char[] {',', '\n', '\r'}, StringSplitOptions.RemoveEmptyEntries);

		int cvs = int.Parse(list[1]);
		if (4 * cvs == list.Length - 5)
		{
			_subdivide = int.Parse(list[2]);
			_totlen = float.Parse(list[3], CultureInfo.InvariantCulture);
			_groundOffset = float.Parse(list[4], CultureInfo.InvariantCulture);

			_cvs = new Vector3[cvs];
			_cvdis = new float[cvs];

			for (int i = 0; i < cvs; i++)
			{
				float x = float.Parse(list[5 + 4 * i + 0], CultureInfo.InvariantCulture);
				float y = float.Parse(list[5 + 4 * i + 1], CultureInfo.InvariantCulture);
				float z = float.Parse(list[5 + 4 * i + 2], CultureInfo.InvariantCulture);
				_cvdis[i] = float.Parse(list[5 + 4 * i + 3], CultureInfo.InvariantCulture);

				_cvs[i] = new Vector3(x, y, z);
			}

			return true;
		}

		return false;
	}
}
