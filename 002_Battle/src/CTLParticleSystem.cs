using UnityEngine;

/// <summary>
/// Marks a particle system of the map scene: GameData adds one to every ParticleSystem after a
/// map loads (once per object). Particles are the engine's part, so it holds nothing more.
/// </summary>
public class CTLParticleSystem : MonoBehaviour
{
}
