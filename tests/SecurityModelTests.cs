/*
 * Checks the security model: that every ace class pairs with its AceType, how GetRights orders
 * rights, how EvalSecurity turns one allowing and one denying UI entry into results, and how a
 * store read from XML finds groups. Ace types are loaded by name from the Suplex.Core assembly.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;

using Suplex.Forms.ObjectModel;
using Suplex.General;
using Suplex.Security;
using Xunit;

namespace Security.Tests
{
  public class SecurityModelTests
  {
    private readonly Assembly _splxCore = Assembly.Load("Suplex.Core");
    private readonly SecurityDescriptor _sd = new SecurityDescriptor();

    [Fact]
    public void EveryListedAceTypeHasItsEntriesAndRights()
    {
      foreach (AceType type in new[] { AceType.UI, AceType.Record, AceType.Synchronization })
        foreach (string audit in new[] { "", "Audit" })
        {
          // The name is built from the enum text, so UI plus Audit gives
          // Suplex.Forms.ObjectModel.UIAuditAce.
          Type aceType = _splxCore.GetType(string.Format("Suplex.Forms.ObjectModel.{0}{1}Ace", type, audit));
          var ace = (AccessControlEntryBase)Activator.CreateInstance(aceType);
          Assert.Equal(type, ace.AceType);
          Assert.Equal(audit != "", ace is AccessControlEntryAuditBase);
        }

      // GetRights returns Visible 1, Enabled 3, Operate 7 and FullControl 15 in ascending order,
      // so reversing gives highest first.
      object[] rights = ((object[])AceTypeRights.GetRights(AceType.UI)).Reverse().ToArray();
      Assert.Equal(new object[] { UIRight.FullControl, UIRight.Operate, UIRight.Enabled, UIRight.Visible }, rights);
      Assert.NotEmpty((object[])AceTypeRights.GetRights(AceType.Record));
      Assert.NotEmpty((object[])AceTypeRights.GetRights(AceType.Synchronization));
    }

    /// <summary>
    /// Evaluates as AcesDlg.EvalRights does and returns the rights that come back checked.
    /// </summary>
    private UIRight[] EvalRights(int allowedMask, int deniedMask)
    {
      // _sd is shared by both calls in a test, and without Clear, Dacl.Add would throw on keys 0
      // and 1 the second time.
      _sd.Clear();
      Type aceType = _splxCore.GetType("Suplex.Forms.ObjectModel.UIAce");
      var ace = (IAccessControlEntry)Activator.CreateInstance(aceType);
      ace.Allowed = true;
      // An int mask works as well as an enum, since EvalSecurity reads Right through
      // Convert.ToInt32.
      ace.Right = allowedMask;
      var ace2 = (IAccessControlEntry)Activator.CreateInstance(aceType);
      ace2.Allowed = false;
      ace2.Right = deniedMask;
      _sd.Dacl.Add(0, ace);
      _sd.Dacl.Add(1, ace2);
      _sd.EvalSecurity(AceType.UI, null, null);
      return ((object[])AceTypeRights.GetRights(AceType.UI)).Where(r => _sd.SecurityResults[AceType.UI, r].AccessAllowed).Cast<UIRight>().ToArray();
    }

    [Fact]
    public void EvalSecurityChecksTheRightsBelowAndClearsTheRightsAbove()
    {
      Assert.Equal(new[] { UIRight.Visible, UIRight.Enabled, UIRight.Operate }, EvalRights((int)UIRight.Operate, 0));
      // Allowed ORs to 15, and deny 3 covers Enabled 3, Operate 7 and FullControl 15. It does not
      // cover Visible, since 3 and 1 is 1, not 3.
      Assert.Equal(new[] { UIRight.Visible }, EvalRights((int)(UIRight.FullControl | UIRight.Operate | UIRight.Visible), (int)UIRight.Enabled));
    }

    [Fact]
    public void AStoreReadFromXmlFindsAGroupById()
    {
      var store = XmlUtils.Deserialize<SuplexStore>(new StringReader(
        "<SuplexStore><Groups><Group><Id>g1</Id><Name>Readers</Name></Group><Group><Id>g2</Id><Name>Writers</Name></Group></Groups></SuplexStore>"));

      Assert.Equal("Writers", store.Groups.GetById("g2").ToString());
      Assert.Null(store.Groups.GetById("g3"));
    }
  }
}
