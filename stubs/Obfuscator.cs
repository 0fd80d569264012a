// Stand-in for the obfuscator's hidden string table and its start call. The real table is not
// part of this project and is not decoded: every lookup returns an empty string, and the start
// call does nothing, so whatever rests on these strings stays inert.
namespace btFy13pd5uf4WC4h18
{
    public static class kgbOBx7BanbFa22Hp9
    {
        public static string ol99ukmDA(int index) => string.Empty;
    }
}

namespace cJxwT5Abi5ieaPFhYb
{
    public static class VGBw0HDkD6ecRxNgrT
    {
        public static void Lat4np3zbTgNb() { }
    }
}
