using UnityEngine;

public static class WorldOperators
{
	private static RaycastHit info;

	public static Vector3 Vector20 = new Vector3(0, 20f, 0);

	/// <summary>
	/// Sign of twice the signed area of triangle P0,P1,P2. It is 1 for counterclockwise or
	/// collinear points and -1 for clockwise. Example: (0,0),(1,0),(0,1) gives area 1, so the
	/// result is 1.
	/// </summary>
	public static int signo_area(Vector2 P0, Vector2 P1, Vector2 P2)
	{
		float area = (1 * P1.x * P2.y) + (1 * P2.x * P0.y) + (1 * P0.x * P1.y) - (1 * P1.x * P0.y) - (1 * P0.x * P2.y) - (1 * P2.x * P1.y);

		if (area >= 0)
		{
			return 1;
		}
		else
		{
			return -1;
		}
	}

	/*Contains: es la funciona que verifica que una variable de tipo Vector3 esta
    dentro de un set de 4 coordenadas que describen un cubo o un objeto trasladable*/
	public static bool Contains(this Vector3 v, out float distance, Transform transf, float d_x, float d_y, bool needDistance = true)
	{
		// Only x and z are tested. The rectangle spans ±d_x on local x and ±d_y on local z, and is
		// split along the P2–P1 diagonal into two triangles.
		distance = 0;
		bool isContains = false;
		Vector3 P0, P1, P2, P3;

        P0 = transf.TransformPoint(new Vector3(d_x, 0, -d_y));
        P1 = transf.TransformPoint(new Vector3(d_x, 0, d_y));
        P2 = transf.TransformPoint(new Vector3(-d_x, 0, -d_y));
        P3 = transf.TransformPoint(new Vector3(-d_x, 0, d_y));
		
		int WindingNumber = signo_area(new Vector2(v.x, v.z), new Vector2(P3.x, P3.z), new Vector2(P2.x, P2.z)) +
							signo_area(new Vector2(v.x, v.z), new Vector2(P2.x, P2.z), new Vector2(P1.x, P1.z)) +
							signo_area(new Vector2(v.x, v.z), new Vector2(P1.x, P1.z), new Vector2(P3.x, P3.z));
		
		// A sum of ±3 means v is on the same side of all three edges, so it lies inside that
		// triangle.
		if (WindingNumber == 3 || WindingNumber == -3)
		{
			isContains = true;
		}
		else
		{
			WindingNumber = signo_area(new Vector2(v.x, v.z), new Vector2(P2.x, P2.z), new Vector2(P0.x, P0.z)) +
							signo_area(new Vector2(v.x, v.z), new Vector2(P0.x, P0.z), new Vector2(P1.x, P1.z)) +
							signo_area(new Vector2(v.x, v.z), new Vector2(P1.x, P1.z), new Vector2(P2.x, P2.z));
			
			if (WindingNumber == 3 || WindingNumber == -3)
			{
				isContains = true;
			}
		}
		
		// The ray starts 20 below v and reaches 1 above it, so distance is how far the Digger
		// surface lies below v; a hit at 15 gives 5. A surface above v makes it negative and
		// rejects the point. With no hit, distance stays 0 and the point still counts as inside.
		if(needDistance && isContains)
		{
			bool isNearCollider = Physics.Raycast(v - Vector20, Vector3.up, out info, 21, MeshServer.Layer2Mask("Digger"));
			if(isNearCollider){
				distance = 20f - info.distance;
				if(distance < 0) isContains = false;
			}
		}
		

		return isContains;
	}

	/*plane: es la funcion que calculará la distancia de un plano a un punto dado,
     * Además del punto, esta función pasa por parametro un vector de 4 coordernadas
     * que describen un plano (puntos). NE = North East, NW = North West, SE = South East,
     * SW = South West. El parametro height se utiliza para reducir y manejar más facilmente
     * coordenadas complejas*/
	public static float plane(Vector3 point, Vector3 NE, Vector3 NW, Vector3 SE, Vector3 SW, float height)
	{

		// NE, NW and SE must not be collinear, or the normal is zero.
		Vector3 NE_height = new Vector3(NE.x, NE.y - height / 2, NE.z);
		Vector3 NW_height = new Vector3(NW.x, NW.y - height / 2, NW.z);
		Vector3 SE_height = new Vector3(SE.x, SE.y - height / 2, SE.z);
		Vector3 SW_height = new Vector3(SW.x, SW.y - height / 2, SW.z);


		Vector3 v = NW - NE;
		Vector3 w = SE - NE;

		v.Normalize();
		w.Normalize();

		// n = v × w. Example: NE=(0,0,0), NW=(-1,0,0), SE=(0,0,-1) give n=(0,-1,0); with height 2,
		// the point (0,3,0) returns 4, so for this layout points above are positive.
		Vector3 n = new Vector3((v.y * w.z - v.z * w.y), (v.z * w.x - v.x * w.z), (v.x * w.y - v.y * w.x));
		n.Normalize();

		// n is already unit length, so this divides by 1.
		return (Vector3.Dot(n, NE_height - point) / (n.magnitude));
	}

}
