/*
 * Writes a ContourSet out as DXF. SaveDXF optionally adds a $MEASUREMENT header variable and makes
 * sure a Continuous linetype exists. It then creates a layer for each contour that has content and
 * writes each block contour into the BLOCKS section. Last, it clears Block and writes the
 * top-level contours into the ENTITIES section. The Block field is the shared switch for
 * AddEntity: while it is set, entities go into that block without layer or linetype; otherwise
 * they go into ENTITIES with layer, color and linetype.
 */
using FMDxf;

using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

namespace FMContour
{
  public class DXFWriter : DXFio
  {
    private ContourSet contourSet;

    public DXFWriter(ContourSet contours)
    {
      contourSet = contours;
    }

    /// <summary>
    /// A negative Measurement writes no $MEASUREMENT variable.
    /// </summary>
    public void SaveDXF(String fileName, int Measurement = -1)
    {
      if (Measurement >= 0)
      {
        DXFHeader aHeader = (DXFHeader)Sections.FindOrCreate(SectionHeaderName.HEADER.ToString());
        aHeader.Variables.Add(new DXFHeaderVariable("$MEASUREMENT", 70, Measurement));
      }

      FindOrCreateLinetype(Linetype.Continuous.ToString());
      DoLayers();
      DoBlocks();

      // Block is cleared before the top-level entities are written, so they go to ENTITIES and not
      // into the last block.
      Block = null;
      Entities = (DXFEntities)Sections.FindOrCreate(SectionHeaderName.ENTITIES.ToString());
      DoEntities();

      Save(fileName);
    }

    private DXFEntities Entities;
    private DXFBlock Block;
    public void AddEntity(DXFEntity e, string layerName, Color color, PenStyle penStyle)
    {
      if (Block != null)
      {
        // Inside a block, an empty color gives color number 0, which is ByBlock in DXF. No layer
        // or linetype is set.
        Block.Entities.Add(e, Entities);
        if (!color.IsEmpty)
          e.ColorNumber = NumberOfColor(color);
        else
          e.ColorNumber = 0;
        return;
      }
      if (!color.IsEmpty)
        e.ColorNumber = NumberOfColor(color);
      DXFLinetype linetype = PenStyleToLinetype(penStyle);
      if (linetype != null)
        e.LinetypeName = linetype.Name;
      e.LayerName = layerName;
      Entities.Entities.Add(e, Entities);
    }

    /// <summary>
    /// Counts Custom dash styles, so each gets its own linetype name: Custom1, Custom2, and so on.
    /// </summary>
    protected int PenStyleCount = 0;
    public DXFLinetype PenStyleToLinetype(PenStyle penstyle)
    {
      if (penstyle == null || !penstyle.Enabled)
        return null;

      if (penstyle.DashStyle == DashStyle.Solid)
        return FindOrCreateLinetype(Linetype.Continuous.ToString());

      DXFLinetypeTable table = FindTable(TableEntityName.LTYPE.ToString()) as DXFLinetypeTable;
      if (table == null)
        return null;

      // A linetype made earlier from an equivalent pen is reused, so identical pens share one
      // linetype.
      DXFLinetype linetype = table.Linetypes.Find((DXFLinetype l) => { return penstyle.CreatesSamePen(l.Tag as PenStyle); });
      if (linetype != null)
        return linetype;

      String name = penstyle.DashStyle.ToString();
      if (penstyle.DashStyle == DashStyle.Custom)
      {
        PenStyleCount++;
        name += PenStyleCount.ToString();
      }

      linetype = FindOrCreateLinetype(name);
      linetype.Tag = penstyle;

      if (penstyle.DashStyle == DashStyle.Solid)
        return linetype;

      if (penstyle.DashPattern == null)
        return linetype;

      linetype.TotalPatternLength = penstyle.DashPattern.Sum();
      DXFLinetypeElement[] elements = new DXFLinetypeElement[penstyle.DashPattern.Length];
      for (int i = 0; i < elements.Length; i++)
      {
        elements[i] = new DXFLinetypeElement();
        // Even positions become positive dashes and odd positions become negative gaps. For
        // example, {4, 2} becomes 4 and -2, with a total length of 6.
        elements[i].Length = ((i & 1) != 0 ? -1 : 1) * penstyle.DashPattern[i];
      }
      linetype.Elements = elements;

      return linetype;
    }

    public void DoLayers()
    {
      int unnamed = 1;
      foreach (Contour c in contourSet)
      {
        // Empty contours get no layer. Contours without a name are numbered "1", "2", and so on.
        if (c.Count == 0)
          continue;
        if (String.IsNullOrEmpty(c.Name))
        {
          c.Name = unnamed.ToString();
          unnamed++;
        }
        DXFLayer layer = FindOrCreateLayer(c.Name);
        int n = NumberOfColor(c.Color);
        // A color with no DXF number falls back to 7.
        layer.ColorNumber = n < 0 ? 7 : n;
        DXFLinetype linetype;
        if (c.PenStyle == null || !c.PenStyle.Enabled)
          linetype = FindOrCreateLinetype(Linetype.Continuous.ToString());
        else
          linetype = PenStyleToLinetype(c.PenStyle);
        if (linetype != null)
          layer.LinetypeName = linetype.Name;
      }
    }

    public void DoBlocks()
    {
      if (contourSet.Blocks == null)
        return;

      int unnamed = 1;
      foreach (Contour c in contourSet.Blocks)
      {
        if (String.IsNullOrEmpty(c.Name))
        {
          c.Name = unnamed.ToString();
          unnamed++;
        }
        DXFBlocks blks = Sections.FindOrCreate(SectionHeaderName.BLOCKS.ToString()) as DXFBlocks;
        // Block stays set while the contour writes itself, so AddEntity puts its entities into
        // this block.
        Block = blks.FindOrCreate(c.Name);
        c.SaveDXF(this);
        Block = null;
      }
    }

    public void DoEntities()
    {
      contourSet.SaveDXF(this);
    }

  }
}
