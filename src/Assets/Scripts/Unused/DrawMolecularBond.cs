/*
 * Each frame, rebuilds the attached LineRenderer as a jittered zigzag running back and forth along
 * z between 0 and length, passes times with cntPerPass points per pass. With bondCount 2 the
 * forward and backward passes are pushed to opposite sides by the bump curve, giving two strands.
 */
using UnityEngine;

public class DrawMolecularBond : MonoBehaviour {

	public AnimationCurve bump;
	public float length = 5;
	public int passes = 10;
	public float cntPerPass = 5;
	public float radius = 0.15f;
	public int bondCount = 2;

	private LineRenderer lr;
	private int cnt;
	
	void Start () 
	{
		lr = GetComponent<LineRenderer>();
	}
	
	
	void Update () {
		// With length 5 and cntPerPass 5 the step is 1: forward passes set z 1 to 5 and backward
		// passes 4 to 0, and passes 10 gives 51 vertices.
		float halfStep = length / cntPerPass;
		bool dir = true;
		cnt = (int)(passes * cntPerPass) + 1;
		lr.SetVertexCount(cnt);
		lr.SetPosition(0, Vector3.zero);
		int cntTmp = 1;
		for (int i = 0; i < passes; i++)
		{
			for (int j = 1; j <= (int)cntPerPass; j++)
			{

				Vector3 newPos = radius * Random.insideUnitCircle;
				if (dir)
				{
					newPos.z = j * halfStep;
				}
				else
				{
					newPos.z = length - j * halfStep;
				}
				Vector3 bumpPosition = bump.Evaluate(newPos.z / length) * Vector3.left;
				if(bondCount==2)
				{
					if (dir)
					{
						newPos += bumpPosition;
					}
					else
					{
						newPos -= bumpPosition;
					}
				}
				lr.SetPosition(cntTmp, newPos);
				cntTmp++;
			}
			dir = !dir;
		}
	}
}
