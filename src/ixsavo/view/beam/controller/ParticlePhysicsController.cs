/*
 * Advances a point mass by one time step under constant acceleration, capping speed first, then
 * hands itself to a callback. The callback field is protected, so a subclass supplies it; step
 * asserts that it is set.
 */
using jalrofen.app;
using jalrofen.system;
using jalrofen.vectors;
using ixtaro.numerics;
using System;

namespace ixsavo.view.beam.controller
{
    class ParticlePhysicsController
    {
        public Vector Position = Vector.dim3;
        public Vector Velocity = Vector.dim3;
        public Vector Acceleration = Vector.dim3;

        public double dT;

        public double T;

        protected Action<ParticlePhysicsController> callback;

        public virtual void step(double dT)
        {
            Conditions.assert.notNull(callback, "Expected not null", "ppc-s");

            var v = Velocity.Magnitude;
            // A speed of 10 against a maximum of 4 scales Velocity by 0.4, keeping direction and
            // bringing its magnitude to 4.
            if (v > Configuration.Current.MaxIntegratedVelocity)
            {
                Velocity = (Configuration.Current.MaxIntegratedVelocity / v) * Velocity;
            }
            // Uses the velocity from before this step, p + v·dT + a·dT²/2, which is exact while
            // acceleration stays constant over the step.
            Vector p1 = Position + Velocity * dT + Acceleration * dT * dT / 2;
            Vector v1 = Velocity + Acceleration * dT;
            Position = p1;
            Velocity = v1;
            this.dT = dT;
            T += dT;
            callback?.Invoke(this);
        }
    }
}
