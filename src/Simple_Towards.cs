/*
 * Scrolls two child objects toward local z = 100 at 1000 units per second. Whenever one arrives,
 * it is sent back to a random distance, the parent t is moved to a random height, and ts shakes.
 */
using UnityEngine;

[System.Serializable]
public class Simple_Towards : MonoBehaviour
{
	public Transform t;
	public Transform child;
	public Transform child_2;
	public TitleScript ts;
	
	public virtual  void  Update (){
		if (child.localPosition.z > 100) {
			var childPos = child.localPosition;
			childPos.z = child.localPosition.z - Time.deltaTime * 1000;
			child.localPosition = childPos;
		} else {
			var childPos = child.localPosition;
			// Random.Range(1, 1.5f) uses the float overload, so the reset distance falls between
			// 2000 and 3000.
			childPos.z = 2000 * Random.Range(1, 1.5f);
			child.localPosition = childPos;
			var pos = t.position;
			pos.y = Random.Range(.5f, 1.5f);
			t.position = pos;
			ts.Shake();

		}
		if (child_2.localPosition.z > 100) {
			var child2Pos = child_2.localPosition;
			child2Pos.z = child_2.localPosition.z - Time.deltaTime * 1000;
			child_2.localPosition = child2Pos;
		} else {
			var child2Pos = child_2.localPosition;
			child2Pos.z = 2000 * Random.Range(1, 1.5f);
			child_2.localPosition = child2Pos;
			var pos = t.position;
			pos.y = Random.Range(.5f, 1.5f);
			t.position = pos;
			ts.Shake();
		}
	}
}
