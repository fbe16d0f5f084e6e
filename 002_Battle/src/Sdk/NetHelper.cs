/*
 * Holds the family act numbers as shorts: requests from 1755 to 1770 and pushes from 404 to 427,
 * each with its value repeated at the end of its name.
 */
namespace Sdk
{
    /// <summary>
    /// Family act numbers: requests (the faction block of NetAct) and pushes; the number is in the name.
    /// </summary>
    public class NetHelper
    {
        public const short ACT_UpdateFactionInfo_1755 = 1755;
        public const short ACT_AdjustPosition_1757 = 1757;
        public const short ACT_KickHomeboy_1758 = 1758;
        public const short ACT_ExitFaction_1759 = 1759;
        public const short ACT_ShanRangPosition_1760 = 1760;
        public const short ACT_getFamilyRanking_1764 = 1764;
        public const short ACT_ImpeachFamilyMaster_1770 = 1770;

        /// <summary>
        /// Request and push numbers for the same action differ; for example, a kick is requested
        /// with 1758 and pushed with 407.
        /// </summary>
        public const short ACT_PushUpdateFactionInfo_404 = 404;
        public const short ACT_PushAdjustPosition_406 = 406;
        public const short ACT_PushKickHomeboy_407 = 407;
        public const short ACT_PushImpeachFamilyMaster_408 = 408;
        public const short ACT_PushShanRangHomeboy_409 = 409;
        public const short ACT_PushByKick_413 = 413;
        public const short ACT_PushShanRangPosition_416 = 416;
        public const short ACT_PushFamilyExp_417 = 417;
        public const short ACT_PushFamilyCapital_427 = 427;
    }
}
