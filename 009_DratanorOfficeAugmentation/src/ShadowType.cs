/*
 * Shadow types as Office integers: -2 means mixed, then Shadow1 to Shadow43 take the values 1 to
 * 43 with no gaps.
 */
namespace Dratanor.Office.Augmentation
{
    public enum ShadowType
    {
        /// <summary>
        /// C# does not check casts into an enum, so an integer outside -2 and 1 to 43 becomes an
        /// unnamed ShadowType value instead of raising an error.
        /// </summary>
        ShadowMixed = -2,  // msoTriStateMixed
        Shadow1 = 1,
        Shadow2 = 2,
        Shadow3 = 3,
        Shadow4 = 4,
        Shadow5 = 5,
        Shadow6 = 6,
        Shadow7 = 7,
        Shadow8 = 8,
        Shadow9 = 9,
        Shadow10 = 10,
        Shadow11 = 11,
        Shadow12 = 12,
        Shadow13 = 13,
        Shadow14 = 14,
        Shadow15 = 15,
        Shadow16 = 16,
        Shadow17 = 17,
        Shadow18 = 18,
        Shadow19 = 19,
        Shadow20 = 20,
        Shadow21 = 21,
        Shadow22 = 22,
        Shadow23 = 23,
        Shadow24 = 24,
        Shadow25 = 25,
        Shadow26 = 26,
        Shadow27 = 27,
        Shadow28 = 28,
        Shadow29 = 29,
        Shadow30 = 30,
        Shadow31 = 31,
        Shadow32 = 32,
        Shadow33 = 33,
        Shadow34 = 34,
        Shadow35 = 35,
        Shadow36 = 36,
        Shadow37 = 37,
        Shadow38 = 38,
        Shadow39 = 39,
        Shadow40 = 40,
        Shadow41 = 41,
        Shadow42 = 42,
        Shadow43 = 43,
    }
}
