using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public static class PolygonUtils
{
    //Based on: https://stackoverflow.com/questions/34075758/finding-the-convex-hull-of-a-polygon-mesh
    public static void ConvexHull(IList<Vector2> points, IList<Vector2> convexHull)
    {
        // Returns an empty hull for fewer than three points; the caller's list is reused and
        // cleared first, so it must not alias the input.
        int pLength = points.Count;
        convexHull.Clear();

        if (pLength < 3)
        {
            return;
        }

        int mostLeftPoint = GetMostLeft(points);
        
        // H caps the walk at one step per input point, so degenerate input such as duplicates or
        // all-collinear points logs a warning and leaves a partial hull instead of looping
        // forever.
        int H = 0; // Use as infinite loop counter
        bool doExit; // Exit condition
        int p = mostLeftPoint;

        do
        {
            doExit = false;
            H++;

            if (H > pLength)
            {
                Debug.LogWarning("Infinite loop at ConvexHull");
                return;
            }

            // Add current point to convex hull
            convexHull.Add(points[p]);
            // Check collinearity and take the NON-collinear node
            int q = (p + 1) % pLength;
            // Gift wrapping: after the scan, q is the point with no other point counterclockwise
            // of p to q, so the hull is walked clockwise from the leftmost point.
            for (int i = 0; i < pLength; i++)
            {
                if (PolygonUtils.Orientation(points[p], points[i], points[q]) == 2)
                {
                    q = i;
                }
            }

            // Check and turn back for same starting point
            bool backToStart = PolygonUtils.Orientation(points[p], points[q], points[mostLeftPoint]) == 2 && Mathf.Approximately(points[q].x, points[mostLeftPoint].x);

            if (backToStart)
            {
                doExit = true;
                // Close to loop
                convexHull.Add(points[q]);
            }

            p = q;
        } while (points[p] != points[mostLeftPoint] && !doExit);
    }

    private static int GetMostLeft(IList<Vector2> points)
    {
        int pLength = points.Count;

        int mostLeft = 0;
        float minX = Mathf.Infinity;
        
        for (int i = 0; i < pLength; i++)
        {
            var p = points[i];
            if (p.x < minX)
            {
                minX = p.x;
                mostLeft = i;
            }
        }

        return mostLeft;
    }
    
    // To find orientation of ordered triplet (p, q, r). 
    // The function returns following values 
    // 0 --> p, q and r are collinear 
    // 1 --> Clockwise 
    // 2 --> Counterclockwise 
    private static int Orientation(Vector2 p, Vector2 q, Vector2 r)
    {
        // Cross product sign of p-q and q-r; for p=(0,0), q=(1,0), r=(1,1) val is -1, so the
        // result is 2, counterclockwise.
        float val = (q.y - p.y) * (r.x - q.x) - (q.x - p.x) * (r.y - q.y);

        // Approximately gives an absolute tolerance, so very small but valid triangles can be
        // reported as collinear.
        if (Mathf.Approximately(val, 0f))
        { return 0; }  // collinear 

        return (val > 0) ? 1 : 2; // clock or counterclock wise 
    }

    //Based on: https://www.mathopenref.com/coordpolygonarea2.html
    public static float AreaOfSortedPolygon(IList<Vector2> points)
    {
        float area = 0f;
        int vl = points.Count;
        for (int i = 0; i < vl; i++)
        {
            var p = points[i];
            var nP = i == vl - 1 ? points[0] : points[i + 1];
            area += p.x * nP.y - p.y * nP.x;
        }

        area *= 0.5f;
        area = Mathf.Abs(area);

        return area;
    }

    /// <summary>
    /// Uses the signed area, so either winding works, but a zero-area or empty polygon divides by
    /// zero and yields NaN or infinity.
    /// </summary>
    public static Vector2 CalculateCentroid(IList<Vector2> points)
    {
        Vector2 centroid = Vector2.zero;
        int cnt = points.Count;

        float area = 0;
	    float doubleArea = 0, xSum = 0, ySum = 0;
	    for (int i = 0; i < cnt; i++) // Calculate value of shoelace formula
	    {   
		    var a = points[i];
            var b = i == cnt - 1 ? points[0] : points[i + 1];
		    float common = a.x * b.y - b.x * a.y;
		    xSum += (a.x + b.x) * common;
		    ySum += (a.y + b.y) * common;
		
		    doubleArea += common;
	    }
	    area = doubleArea / 2;

        // Square (0,0),(1,0),(1,1),(0,1): xSum is 3, area is 1, so x is 3/6 = 0.5.
        centroid.x = xSum / (6 * area);
        centroid.y = ySum / (6 * area);

        return centroid;
    }
}
