/*
 * Portals are paired by n in the shared GameControl.portals lists, which each portal joins at
 * Start, and an active portal is tinted and animated. A non-void arrow moving along an active
 * portal's right axis is moved to the first other portal with the same n. It keeps its offset
 * along the portal's y axis, mirrored when flipY is set, and its velocity is mapped through the
 * exit portal's transform.
 */
using UnityEngine;
using System.Collections.Generic;
 
public class Portal : Mechanism, ArrowHit {

	public int n;
  
	void Start(){
		if (!GameControl.instance.portals.ContainsKey (this.n)) {
			GameControl.instance.portals [this.n] = new List<Portal> ();
		}
		GameControl.instance.portals [this.n].Add (this);
	}
		
	void Update () {
		GetComponent<SpriteRenderer>().color = isActive() ? Data.control.portal_colors[0] : Color.white;
		GetComponent<Animator>().speed = isActive() ? 1 : 0;
	}

	public void Hit(Arrow arrow, RaycastHit2D hit){
		if (arrow.type == "void")
			return;
		if (Vector3.Dot (arrow.transform.right, this.transform.right) > 0 && isActive ()) {
			foreach (Portal portal in GameControl.instance.portals[this.n]) {
				if (portal != this) {
					GameControl.instance.PlayAudio ("Portal");
					float dir = (GetComponent<SpriteRenderer> ().flipY ? -1 : 1);
					Vector3 rtransform = transform.InverseTransformPoint (arrow.transform.position);
					arrow.transform.position = portal.transform.TransformPoint (new Vector3 (0.0f, rtransform.y * dir, rtransform.z));
					rtransform = transform.InverseTransformVector (arrow.getSpeed ());
					arrow.setSpeed (-portal.transform.TransformVector (new Vector3 (rtransform.x, rtransform.y * dir, rtransform.z)));
					arrow.addPath ();
					return;
				}
			}
		}
	}

	public void Pass(Arrow arrow, RaycastHit2D hit){}
}
