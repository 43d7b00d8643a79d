// Stand-in for the IsLicense50 COM licence manager (the other version of IsLicense40), a commercial
// component that can't be had here. It is the IsLicense40 stand-in under this version's name, so it
// ALWAYS REFUSES the same way: no key is ever valid.
namespace IsLicense50
{
    public class IsLicenseMgr : IsLicense40.IsLicenseMgrClass
    {
    }
}
