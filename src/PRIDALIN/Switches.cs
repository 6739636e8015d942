/*
 * Exposes three read-only feature flags with getters only, so other code can read them but not
 * change them. Nothing in the class assigns them, so each reads false.
 */
using UnityEngine;

namespace PRIDALIN
{
    public static class Switches
    {
        private static bool _disableUpdate = false;
        private static bool _disableForbidden;
        private static bool _disablePopUps;

        public static bool disableUpdate
        {
            get
            {
                return _disableUpdate;
            }
        }
        public static bool disableForbidden
        {
            get
            {
                return _disableForbidden;
            }
        }

        public static bool disablePopUps
        {
            get
            {
                return _disablePopUps;
            }
        }
    }
}
