/*
 * Piecewise-linear lookup over (x, y) points loaded from a JSON object whose keys are x values and
 * whose values are integer y values. The Points setter sorts by x on every assignment, and
 * GetValue relies on that order to find the surrounding pair and interpolate, returning the end
 * values outside the range.
 */
using System.Collections.Generic;
using UnityEngine;

public class InterpolatedPoints : IJSONLoadable
{
    private List<Vector2> points;
    public List<Vector2> Points
    {
        get { return points; }
        set
        {
            points = value;
            SortPoints();   // always keep the array sorted
            
        }
    }

    public InterpolatedPoints()
    {
    }

    public bool LoadFromJson(JSONObject rootNode)
    {
        var loadedPoints = new List<Vector2>();
        for (var i = 0; i < rootNode.list.Count; ++i)
        {
            // Each key must parse as an integer or int.Parse throws; the y value is read from the
            // node's integer field.
            var time = int.Parse(rootNode.keys[i]);
            var day = (int)rootNode.list[i].i;
            loadedPoints.Add(new Vector2(time, day));
        }

        Points = loadedPoints;
        return true;
    }

    public void SortPoints()
    {
        bool isArraySorted = true;
        for (int i = 0; i < points.Count - 1; ++i)
        {
            // Equal x values also count as unsorted, which sends the list through the sort below.
            if (points[i].x >= points[i + 1].x)
            {
                isArraySorted = false;
                break;
            }
        }

        if (isArraySorted) return;

        // Selection sort: each pass picks the smallest remaining x and overwrites it with
        // float.MaxValue so it is not picked again; e.g. x values 5, 1, 3 come out as 1, 3, 5. The
        // passed-in list is altered and then replaced.
        List<Vector2> sorted = new List<Vector2>(points.Count);
        for (int i = 0; i < points.Count; i++)
        {
            int m = 0;
            for (int j = 0; j < points.Count; j++)
            {
                if (points[j].x < points[m].x)
                {
                    m = j;
                }
            }
            sorted.Add(points[m]);
            points[m] = new Vector2(float.MaxValue, 0);
        }

        points = sorted;
    }
    // interpolates the value between the points surrounding the input
    public float GetValue(float input)
    {
        if (points.Count == 0)
            return 0;

        // Below the first x or from the last on, the nearest end value is returned unchanged.
        if (input < points[0].x)
            return points[0].y;

        if(input >= points[points.Count-1].x)
            return points[points.Count-1].y;

        for (int i = 0; i < points.Count-1; ++i)
        {
            
            // get the first smaller point than the previous one
            if (points[i].x <=input)
            {
                if (points[i + 1].x > input)
                {
                    // found the last point, interpolate between last point found and the halting point
                    float t = (input - points[i].x)/(points[i+1].x-points[i].x);
                    // E.g. points (0,10) and (10,30) with input 4 give t = 0.4 and 10 + 0.4 × 20 =
                    // 18.
                    return points[i].y + t*(points[i + 1].y - points[i].y);
                }
            }
        }

        return 0;
    }
}
