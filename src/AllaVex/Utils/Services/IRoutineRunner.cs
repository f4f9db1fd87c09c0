using System.Collections;
using UnityEngine;

namespace AllaVex.Utils.Services
{
	/// <summary>Runs coroutines for objects that are not MonoBehaviours (models, services).</summary>
	public interface IRoutineRunner
	{
		Coroutine StartCoroutine(IEnumerator routine);

		void StopCoroutine(Coroutine routine);
	}
}
