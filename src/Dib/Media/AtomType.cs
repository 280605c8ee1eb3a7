/*
 * Names a set of atom types by fixed 32-bit integer values, so casts to and from int are exact.
 */
namespace Obratia.Dib.Media
{
    public enum AtomType
    {
        AtomTypeVbi = 0x76626920,
        AtomTypeTime = 0x74696D65,
        AtomTypeVitc = 0x76697463,
        AtomTypeCC = 0x63632020,
        AtomTypeCCst = 0x63637374,
        AtomTypeXds = 0x78647320,
        AtomTypeVanc = 0x76616E63,
        AtomTypeSony = 0x736F6E79
    }
}
