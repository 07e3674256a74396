/*
 * Holds the deferred-lighting effects used to render a mouse skin, with two slots each for the
 * body and tail, the legs and the arms.
 */
using SynapseGaming.LightingSystem.Effects.Deferred;

namespace ObmeDor.CMA
{
    public class MouseSkinEffect
    {
        public DeferredObjectEffect[] bodyTail;
        public DeferredObjectEffect[] leg;
        public DeferredObjectEffect[] arm;

        /// <summary>
        /// Only the arrays are created, so every slot stays null until assigned elsewhere.
        /// </summary>
        public MouseSkinEffect()
        {
            bodyTail = new DeferredObjectEffect[2];
            leg = new DeferredObjectEffect[2];
            arm = new DeferredObjectEffect[2];
        }
    }
}
