// Stand-in for UnityEngine.ParticleSystem (Unity 5 API): a list of particles the code emits, reads and writes back; nothing moves them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public float remainingLifetime { get; set; }
            public float startLifetime { get; set; }

            [Obsolete("Please use Particle.remainingLifetime instead.")]
            public float lifetime { get { return remainingLifetime; } set { remainingLifetime = value; } }
        }

        const int maxParticles = 1000;
        const float startSpeed = 5f;
        readonly List<Particle> particles = new List<Particle>();

        // Systems play on awake by default.
        public bool isPlaying { get; private set; } = true;
        public float duration { get; private set; } = 5f;
        public int particleCount { get { return particles.Count; } }

        [Obsolete("emissionRate property is deprecated. Use emission.rateOverTime instead.")]
        public float emissionRate { get; set; } = 10f;

        [Obsolete("startLifetime property is deprecated. Use main.startLifetime instead.")]
        public float startLifetime { get; set; } = 5f;

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Clear() { particles.Clear(); }

        /// <summary>New particles at the system's origin, moving along its forward axis, living startLifetime seconds.</summary>
        public void Emit(int count)
        {
#pragma warning disable 618
            float life = startLifetime;
#pragma warning restore 618
            for (int i = 0; i < count && particles.Count < maxParticles; i++)
                particles.Add(new Particle { position = Vector3.zero, velocity = Vector3.forward * startSpeed, remainingLifetime = life, startLifetime = life });
        }

        public int GetParticles(Particle[] into)
        {
            int n = Math.Min(into.Length, particles.Count);
            particles.CopyTo(0, into, 0, n);
            return n;
        }

        /// <summary>Replaces the particles with the first size entries; particles whose lifetime ran out die.</summary>
        public void SetParticles(Particle[] from, int size)
        {
            particles.Clear();
            for (int i = 0; i < Math.Min(size, from.Length) && particles.Count < maxParticles; i++)
                if (from[i].remainingLifetime > 0f) particles.Add(from[i]);
        }
    }
}
