/*
 * Holds one queued path request: its start, its end and the callback that receives the resulting
 * point list.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class QueuePath {

	public Vector3 startPos;
	public Vector3 endPos;
	public Action<List<Vector3>> storeRef;

	public  QueuePath (Vector3 sPos, Vector3 ePos, Action<List<Vector3>> theRefMethod){
		startPos = sPos;
		endPos = ePos;
		storeRef = theRefMethod;
	}

}
