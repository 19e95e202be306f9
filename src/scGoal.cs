/*
 * Declares PlayParticles, whose body is empty, so calling it does nothing.
 */
using UnityEngine;

public class scGoal : MonoBehaviour
{
	public void PlayParticles()
	{
	}
}
