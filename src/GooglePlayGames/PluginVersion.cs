#region


#endregion

namespace GooglePlayGames
{
    /**Indicates which version of the plugin code is being used
    */

    public class PluginVersion
    {
        /** VersionKeyCPP reflects the last C++ updated version.  If the
            number is below VersionKey, then there was nothing to update
            since the last version change.  This is needed to sync up with
            the native C++ Java code.  This always must be 5 decimal places.
         */
        public const string VersionKeyCPP = "00911";

        /** VersionKeyU5 reflects the last U5 side update.  If the
            major version needs to be incremented, currently change the last
            number to Zero and increment the 2nd to last number by one.  This
            must always be 5 decimal places.
        */
        public const string VersionKeyU5 = "00915";

        /** VersionInt is a integer value used by IOS.  No leading zeros
         are allowed.  Last significant number is to be set to 1 if there
         is a QA version given to an external party. 
         */
        public const int VersionInt = 2325;

        /** We keep a purely decimal version string for use in pragmas
         which are limited to pure decimals.
         */
        public const string VersionString = "0.9.15";

        /** The official version key code is going to be C# */
        public const string VersionKey = VersionKeyU5;

        /** The Minimum GMSCore version we support. */
        public const int MinGmsCoreVersionCode = 0;
    }
}
