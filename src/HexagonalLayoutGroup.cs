/*
 * Lays out child RectTransforms in a staggered hexagonal grid. Each pair of lines holds 2N-1
 * cells: a full line of N, then a line of N-1 shifted by half a cell. The two layout-input methods
 * report minimum and preferred sizes from the constraint and the child count, using CalSplitNum to
 * count lines. During layout, the horizontal pass only anchors and sizes every child. The vertical
 * pass then computes the grid and places every child on both axes, with GetRight and GetDown
 * turning a child index into its slot and its line.
 */
using UnityEngine;
using UnityEngine.UI;

public class HexagonalLayoutGroup : LayoutGroup
{
	/// <summary>
	/// Which corner is the starting corner for the grid.
	/// </summary>
	public enum Corner
	{
		/// <summary>
		/// Decoded in SetCellsAlongAxis: value % 2 is 1 for the right corners and value / 2 is 1
		/// for the lower corners.
		/// </summary>
		UpperLeft = 0,
		UpperRight = 1,
		LowerLeft = 2,
		LowerRight = 3
	}

	/// <summary>
	/// Which axis cells should be laid out first.
	/// </summary>
	public enum Axis
	{
		Horizontal = 0,
		Vertical = 1
	}

	/// <summary>
	/// Constraint type on the number of cells per line (or per column)
	/// </summary>
	public enum Constraint
	{
		/// <summary>
		/// Don't constrain the number of cells per line / column.
		/// </summary>
		Flexible = 0,

		/// <summary>
		/// Constrain the number of cells per line.
		/// </summary>
		FixedColumnCount = 1,

		/// <summary>
		/// Constraint the number of cells per column.
		/// </summary>
		FixedRowCount = 2,


	}

	[SerializeField] protected Corner m_StartCorner = Corner.UpperLeft;
	public Corner startCorner { get { return m_StartCorner; } set { SetProperty(ref m_StartCorner, value); } }

	[SerializeField] protected Axis m_StartAxis = Axis.Horizontal;
	public Axis startAxis { get { return m_StartAxis; } set { SetProperty(ref m_StartAxis, value); } }

	[SerializeField] protected Vector2 m_CellSize = new Vector2(100, 100);
	public Vector2 cellSize { get { return m_CellSize; } set { SetProperty(ref m_CellSize, value); } }

	[SerializeField] protected Vector2 m_Spacing = Vector2.zero;
	public Vector2 spacing { get { return m_Spacing; } set { SetProperty(ref m_Spacing, value); } }

	[SerializeField] protected Constraint m_Constraint = Constraint.Flexible;
	public Constraint constraint { get { return m_Constraint; } set { SetProperty(ref m_Constraint, value); } }

	[SerializeField] protected int m_ConstraintCount = 2;
	public int constraintCount { get { return m_ConstraintCount; } set { SetProperty(ref m_ConstraintCount, value); } }

	/// <summary>
	/// When true, GetRight and GetDown shift each index by one line so the grid begins with the
	/// shorter N-1 line, and SetCellsAlongAxis moves the start back one line to compensate.
	/// </summary>
	[SerializeField] protected bool m_BevelOut = true;
	public bool bevelOut { get { return m_BevelOut; } set { SetProperty(ref m_BevelOut, value); } }

	protected float SQRT_ANGLE = Mathf.Sqrt(5) / 2;

	protected HexagonalLayoutGroup()
	{ }
	/// <summary>
	/// Counts lines for child_count cells with split cells per full line. Each full pair of lines
	/// takes 2*split-1 cells, and the leftover is divided by the first line's length (split-1 with
	/// bevel, split without), rounded up. Example: 7 children, split 3, bevel: one pair uses 5, 2
	/// remain, ceil(2/2)=1, so 3 lines of 2, 3 and 2 cells.
	/// </summary>
	int CalSplitNum(int child_count, int split, bool bevel)//根据span和bevel算出层数
	{
		var full_layer = child_count / (2 * split - 1);
	
		int remaining_child_count = child_count - full_layer * (2 * split - 1);
		var remain_split = bevel ? split - 1 : split;
		var remaining_layer = Mathf.CeilToInt((float)remaining_child_count / remain_split);
		return (full_layer * 2 + remaining_layer);
	}

	#region Unity Lifecycle
	public override void CalculateLayoutInputHorizontal()
	{
		base.CalculateLayoutInputHorizontal();
		
		int cellsPerMainAxis;
		int total_x;
		if (m_Constraint == Constraint.FixedColumnCount)
		{
			// With a fixed column count, minimum and preferred width are both exactly that many
			// cells.
			total_x = cellsPerMainAxis = m_ConstraintCount;
		}
		else if (m_Constraint == Constraint.FixedRowCount)
		{
			// With a fixed row count the constraint is the line length along y, so the number of
			// columns comes from CalSplitNum.
			total_x  = cellsPerMainAxis = CalSplitNum(rectChildren.Count, m_ConstraintCount,bevelOut);
		}
		else
		{
			// Flexible: the minimum is one cell wide, and the preferred width counts the columns
			// needed given how many cells fit in the current height.
			total_x = 1;
			float width = rectTransform.rect.size.y;
			int cellCountX = Mathf.Max(1, Mathf.FloorToInt((width - padding.vertical + spacing.y + 0.001f) / (cellSize.y + spacing.y)));
			cellsPerMainAxis = CalSplitNum(rectChildren.Count, cellCountX, bevelOut);
		}
		
		// Width is padding plus cells and the gaps between them, e.g. 3 cells of 100 with spacing
		// 10 and no padding give 320.
		SetLayoutInputForAxis(
			padding.horizontal + (cellSize.x + spacing.x) * total_x - spacing.x,
			padding.horizontal + (cellSize.x + spacing.x) *  cellsPerMainAxis - spacing.x,
			-1, 0);
	}

	public override void CalculateLayoutInputVertical()
	{
		int cellsPerMainAxis;
		if (m_Constraint == Constraint.FixedColumnCount)
		{
			cellsPerMainAxis = CalSplitNum(rectChildren.Count, m_ConstraintCount,bevelOut);
		}
		else if (m_Constraint == Constraint.FixedRowCount)
		{
			cellsPerMainAxis = m_ConstraintCount;
		}
		else
		{
			float width = rectTransform.rect.size.x;
			int cellCountX = Mathf.Max(1, Mathf.FloorToInt((width - padding.horizontal + spacing.x + 0.001f) / (cellSize.x + spacing.x)));
			// Rows are estimated as the child count over a full pair of lines, times two, rounded
			// up. Example: 7 children, 3 per line: 7/5*2 = 2.8, so 3 rows.
			cellsPerMainAxis = Mathf.CeilToInt((float)rectChildren.Count/(2* cellCountX -1) *2);
		}
		// Minimum and preferred height are the same value.
		var minSpace = padding.vertical + (cellSize.y + spacing.y) * cellsPerMainAxis - spacing.y;
		SetLayoutInputForAxis(minSpace, minSpace, -1, 1);
	}

	public override void SetLayoutHorizontal()
	{
		SetCellsAlongAxis(0);
	}

	public override void SetLayoutVertical()
	{
		SetCellsAlongAxis(1);
	}

	#endregion

	/// <summary>
	/// Calculate the layout element properties for this layout element along the given axis.
	/// </summary>
	/// <param name="axis">The axis to calculate for. 0 is horizontal and 1 is vertical.</param>
	private void SetCellsAlongAxis(int axis)
	{
		if (axis == 0)
		{
			// Only set the sizes when code is executing along the horizontal axis since sizes are the same in both axes.
			for (int i = 0; i < rectChildren.Count; i++)
			{
				RectTransform rect = rectChildren[i];

				// Driving these properties through m_Tracker locks them in the Inspector. Top-left
				// anchors match how SetChildAlongAxis measures positions from that corner.
				m_Tracker.Add(this, rect,
					DrivenTransformProperties.Anchors |
					DrivenTransformProperties.AnchoredPosition |
					DrivenTransformProperties.SizeDelta);

				rect.anchorMin = Vector2.up;
				rect.anchorMax = Vector2.up;
				rect.sizeDelta = cellSize;
			}
			return;
		}
		// Positions for both axes are set here, in the vertical pass, which the layout system runs
		// after the horizontal pass has sized the children.
		var width = rectTransform.rect.size.x;
		var height = rectTransform.rect.size.y;

		int cellCountX = 1;
		int cellCountY = 1;

		var cell_x_size_with_spacing = cellSize[0] + spacing[0];
		var cell_y_size_with_spacing = cellSize[1] + spacing[1];

		if (m_Constraint == Constraint.FixedColumnCount)
		{
			cellCountX = m_ConstraintCount;
			// Rows are the child count over columns, rounded up, plus one. Example: 7 over 3 is
			// 2.33, ceil gives 3, so 4.
			cellCountY = Mathf.CeilToInt(rectChildren.Count / (float)cellCountX - 0.001f)+1;
		}
		else if (m_Constraint == Constraint.FixedRowCount)
		{
			cellCountY = m_ConstraintCount;
			cellCountX = Mathf.CeilToInt(rectChildren.Count / (float)cellCountY - 0.001f)+1;
		}
		else
		{
			// Flexible: as many cells as fit in the rect on each axis, at least one.
			cellCountX = Mathf.Max(1, Mathf.FloorToInt((width - padding.horizontal + spacing.x + 0.001f) / cell_x_size_with_spacing));
			cellCountY = Mathf.Max(1, Mathf.FloorToInt((height - padding.vertical + spacing.y + 0.001f) / cell_y_size_with_spacing));
		}

		// The horizontal branch below reads only startCornerX and the vertical branch only
		// startCornerY.
		int startCornerX = (int)startCorner % 2;
		int startCornerY = (int)startCorner / 2;
		
		int cornerX = 0;
		int cornerY = 0;
		int cuMainAxis;
		int cuSecondary ;
		if (startAxis == Axis.Horizontal)
		{
			// Lines run along x with cellCountX cells each; the occupied row count is capped by
			// the lines the children need.
			cornerX = cellCountX ;
			cuSecondary= Mathf.Clamp(cellCountX,1,cellCountX);
			cuMainAxis = Mathf.Clamp(cellCountY, 1, CalSplitNum(rectChildren.Count, cornerX,bevelOut));
		}
		else
		{
			// Lines run along y with cellCountY cells each; the occupied column count is capped by
			// CalSplitNum.
			cornerY = cellCountY;
			cuMainAxis = Mathf.Clamp(cellCountY, 1,cellCountY);
			cuSecondary = Mathf.Clamp(cellCountX, 1, CalSplitNum(rectChildren.Count, cornerY,bevelOut));
		}
		// Block size used by GetStartOffset to align the grid inside the rect according to
		// childAlignment.
		Vector2 actual_size= new Vector2(
			cuSecondary* cellSize.x + (cuSecondary - 1) * spacing.x,
			cuMainAxis * cellSize.y + (cuMainAxis - 1) * spacing.y
			);
		Vector2 startOffset = new Vector2(
			GetStartOffset(0, actual_size.x),
			GetStartOffset(1, actual_size.y)
			);
		if (bevelOut)
		{
			if(startAxis == Axis.Horizontal)
			{
				startOffset.y -= (cell_y_size_with_spacing);
			}
			else
			{
				startOffset.x -= (cell_x_size_with_spacing);
			}
		}
		for (int i = 0; i < rectChildren.Count; i++)
		{
			int xyPos, yxPos;

			// xyPos ends up as the slot within a line and yxPos as the line number.
			if (startAxis == Axis.Horizontal)
			{
				xyPos = GetRight(i, cornerX);
				yxPos = GetDown(i, cornerX);
			}
			else
			{
				xyPos = GetDown(i, cornerY);
				yxPos = GetRight(i, cornerY);
			}

			switch(startAxis)
			{
				case Axis.Horizontal:
					if (startCornerX == 1)
					{
						// Mirrors the slot for right corners; odd lines subtract one more because
						// they are shorter. Example: 3 per line, odd line slot 0 becomes 3-1-0-1 =
						// 1, drawn at 1.5 cells.
						xyPos = cellCountX - 1 - xyPos - yxPos % 2;
					}
					SetChildAlongAxis(rectChildren[i], 0, startOffset.x + ((yxPos % 2) * 0.5f + xyPos) * cell_x_size_with_spacing, cellSize[0]);
					SetChildAlongAxis(rectChildren[i], 1, startOffset.y + cell_y_size_with_spacing * yxPos, cellSize[1]);
					break;
				case Axis.Vertical:
					if (startCornerY == 1)
					{
						yxPos = cellCountY - 1 - yxPos - xyPos % 2;
					}
					SetChildAlongAxis(rectChildren[i], 0, startOffset.x + cell_x_size_with_spacing * xyPos, cellSize[0]);
					SetChildAlongAxis(rectChildren[i], 1, startOffset.y + ((xyPos % 2) * 0.5f + yxPos) * cell_y_size_with_spacing, cellSize[1]);
					break;
				}
		}
	}
	/// <summary>
	/// Slot within the line. Since line % N is taken after the pair remainder, it works for both
	/// lines of a pair. Example: N 3, index 4 gives 4-3 = 1; with bevel, index 0 becomes 3, slot 0
	/// of the short line.
	/// </summary>
	int GetRight(int index, int cellsPerMainAxis)
	{
		if (bevelOut)//Moving the grid(line) up to let first line become shortest line.
		{
			index += cellsPerMainAxis;
		}
		int full_line = (2*cellsPerMainAxis - 1);
		int line = index % full_line;
		int right = line - cellsPerMainAxis * (line/cellsPerMainAxis);
		
		return right;
	}
	int GetDown(int index, int cellsPerMainAxis)
	{
		if (bevelOut)
		{
			index+=cellsPerMainAxis;
		}
		int full_line = 2*cellsPerMainAxis - 1;
		int full_line_count = index / full_line;
		int remained_index_in_line = index % full_line;
		int down = full_line_count * 2 + (remained_index_in_line) / cellsPerMainAxis;

		return down;
	}
}
