/*
 * Windows Forms tool that lists every TestCases enum name and switches the selected test cases on
 * or off in the OMi test clients. The constructor fills the list box; each button handler combines
 * the selection into one TestCases value, gathers the OMiWsClientTester instances behind
 * HpConnectorMainModule's sub-services, calls each one, and writes the outcome to the status
 * label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Evtaria.Modules.HpConnector.Connectors.OMi.Tests {
  public partial class OMiUnitTesterForm : Form {
    public OMiUnitTesterForm() {
      this.InitializeComponent();

      var arrTestCaseNames = Enum.GetNames(typeof(TestCases));
      foreach (var strTestCaseName in arrTestCaseNames) {
        this.m_listTestCases.Items.Add(strTestCaseName);
      }
    }

    /// <summary>
    /// Maps each selected item to its enum value by its position in the name list, as Enum returns
    /// names and values in matching order, and ORs the values together; with no selection or no
    /// matching name the result stays TestCases.None.
    /// </summary>
    private TestCases GetSelectedTestCase() {
      List<string> listNames = new List<string>(Enum.GetNames(typeof(TestCases)));
      List<object> listVals = new List<object>(Enum.GetValues(typeof(TestCases)).Cast<object>().ToArray());

      TestCases testCase = TestCases.None;

      if (m_listTestCases.SelectedIndices.Count > 0) {
        foreach (var selIndexObj in m_listTestCases.SelectedIndices) {
          int iSelIndex = (int)selIndexObj;
          if (iSelIndex == -1) continue;

          string strSelectedListItem = (string)m_listTestCases.Items[iSelIndex];
          int iIndexOfTestCase = listNames.IndexOf(strSelectedListItem);
          if (iIndexOfTestCase > -1) {
            object oTestCaseValueObj = listVals[iIndexOfTestCase];
            var currentTestCase = (TestCases)oTestCaseValueObj;
            testCase = testCase | currentTestCase;
          }
        }
      }

      return testCase;
    }

    /// <summary>
    /// Only sub-services whose connector is a ConnectorServiceOMi holding an OMiWsClientTester
    /// client are collected; with no module instance or sub-service list the result is empty, so
    /// handlers just update the label.
    /// </summary>
    private List<OMiWsClientTester> GetTestClients() {
      List<OMiWsClientTester> listClients = new List<OMiWsClientTester>();

      if (HpConnectorMainModule.Instance != null && HpConnectorMainModule.Instance.SubServices != null) {
        foreach (var obj in HpConnectorMainModule.Instance.SubServices) {
          if (obj is HpConnectorSubService) {
            HpConnectorSubService oSubSvc = (obj as HpConnectorSubService);
            if (oSubSvc.ConnectorService != null && oSubSvc.ConnectorService is ConnectorServiceOMi) {
              ConnectorServiceOMi oOmiConSvc = (oSubSvc.ConnectorService as ConnectorServiceOMi);
              if (oOmiConSvc.Client is OMiWsClientTester) listClients.Add(oOmiConSvc.Client as OMiWsClientTester);
            }
          }
        }
      }

      return listClients;
    }

    private void m_btActivateTestCase_Click(object sender, EventArgs e) {
      TestCases oSelTestCase = this.GetSelectedTestCase();
      // Nothing selected means no clients are touched and the status label keeps its old text.
      if (oSelTestCase == TestCases.None) return;

      var clientList = this.GetTestClients();
      foreach (var client in clientList) {
        client.ActivateTestCase(oSelTestCase);
      }

      this.m_lblStatus.Text = "Activated test case: " + oSelTestCase.ToString();
    }

    private void m_btDeactivateTestCase_Click(object sender, EventArgs e) {
      TestCases oSelTestCase = this.GetSelectedTestCase();
      if (oSelTestCase == TestCases.None) return;

      var clientList = this.GetTestClients();
      foreach (var client in clientList) {
        client.DectivateTestCase(oSelTestCase);
      }

      this.m_lblStatus.Text = "Deactivated test case: " + oSelTestCase.ToString();
    }

    /// <summary>
    /// Needs no selection, unlike the other two handlers.
    /// </summary>
    private void m_btDeactivateAllTestCases_Click(object sender, EventArgs e) {
      var clientList = this.GetTestClients();
      foreach (var client in clientList) {
        client.DectivateAllTestCases();
      }

      this.m_lblStatus.Text = "All test cases deactivated.";
    }
  }
}
