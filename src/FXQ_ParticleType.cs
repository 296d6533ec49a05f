/*
 * Serializable pairing of a particle transform and a UI button for Inspector editing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class FXQ_ParticleType
{
	public Transform m_Particles;
	public Button m_Buttons;

}
