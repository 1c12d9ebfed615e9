/*
 * Builds the default display for one condition: a borderless single-row table with three label
 * cells showing the condition's evaluated information, evaluation operation and evaluation
 * expression, added to the given container. ConditionsControlBase creates this template for any
 * condition that has no template assigned, then calls InstantiateIn with the content cell of that
 * condition's row.
 */
namespace Evtaria.Web.UI.Controls.Conditions
{
  using System.Web.UI;
  using System.Web.UI.WebControls;

  /// <summary>
  /// Simple example for a usage of the ITemplate interface: this template provides evaluationinformation, -operand and -expression
  /// </summary>
  public class ConditionTemplateThreeElements : ITemplate
  {
    private Condition m_Condition;

    private ConditionsControlBase m_conditionControl;

    /// <summary>
    /// The condition supplies all three label texts when InstantiateIn runs, so later changes to
    /// its ConditionElements before that call still show.
    /// </summary>
    public ConditionTemplateThreeElements(Condition condition, ConditionsControlBase conditionControl)
    {
      m_Condition = condition;
      m_conditionControl = conditionControl;
    }

    public void InstantiateIn(Control container)
    {
      Label eval_info = new Label();
      eval_info.Text = m_Condition.ConditionElements.EvaluatedInformation;

      Label eval_op = new Label();
      eval_op.Text = m_Condition.ConditionElements.EvaluationOperation;

      Label eval_ex = new Label();
      eval_ex.Text = m_Condition.ConditionElements.EvaluationExpression;


      Table table = new Table();
      table.CellPadding = 0;
      table.CellSpacing = 0;

      TableRow row = new TableRow();
      int i = 0;

      // Cells.Add returns the index of the new cell, which is used to reach that cell and fill it.
      i = row.Cells.Add(new TableCell());
      row.Cells[i].Controls.Add(eval_info);
      table.Rows.Add(row);

      i = row.Cells.Add(new TableCell());
      row.Cells[i].Controls.Add(eval_op);
      table.Rows.Add(row);

      i = row.Cells.Add(new TableCell());
      row.Cells[i].Controls.Add(eval_ex);
      table.Rows.Add(row);

      table.Controls.Add(row);

      container.Controls.Add(table);
    }
  }
}
