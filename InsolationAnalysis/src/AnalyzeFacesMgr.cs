/*
 * Keeps one package per view id with the faces chosen for insolation analysis, their element ids,
 * their average insolation values and the spacing bounds for calculation points. Readers get a
 * view's lists through the getters, which return empty lists for unknown views. A new face
 * selection is not written here; it is sent as an external event through the model. When elements
 * change, UpdateAnalyzeFaces checks each package against the modified and deleted element ids. It
 * asks the calculation point manager to reset or drop nodes, then sends the new face lists to the
 * UI memory manager.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using System.Diagnostics;  //Notes: we need to involve this library.

namespace InsolationAnalysis
{
  /// <summary>
  /// The face list and the element id list are read by the same index: entry i of
  /// AnalyzeFace_ElementId_List is the element id of the face at AnalyzeFace_List[i], and
  /// UpdateAnalyzeFaces depends on that pairing.
  /// </summary>
  public class AnalyzeFacesPackage
  {//Store the faces selected to analyze as a reference.
    /// <summary>
    /// Face references for one view; UpdateAnalyzeFaces removes faces from a copy, so this list
    /// object is not changed there.
    /// </summary>
    public IList<Reference> AnalyzeFace_List = new List<Reference>();
    public IList<int> AnalyzeFace_ElementId_List = new List<int>();
    public IList<double> AnalyzeFace_AverageInsolation = new List<double>();

    //It is the distance between calculation points.
    public double MinCalculationPtDist = 1.5; //Set default value 1.5, it is used togather with Complexity.
    /// <summary>
    /// Starts at double.MinValue, which is below MinCalculationPtDist, so GetCalculationPtDistTable
    /// gives MinCalculationPtDist for every complexity until a larger maximum is assigned.
    /// </summary>
    public double MaxCalculationPtDist = double.MinValue;

    /// <summary>
    /// Maps each complexity from MinComplexity to MaxComplexity to a point spacing between the two
    /// distances, with higher complexity giving closer points.
    /// </summary>
    public Dictionary<int, double> GetCalculationPtDistTable()
    {
      Dictionary<int, double> CalcPtDistTable = 
        new Dictionary<int, double>(CalculationSetting.MaxComplexity- CalculationSetting.MinComplexity+1);

      for (int complexity = CalculationSetting.MinComplexity; complexity <= CalculationSetting.MaxComplexity;
        complexity++)
      {
        if (MaxCalculationPtDist <= MinCalculationPtDist)
        {
          CalcPtDistTable[complexity] = MinCalculationPtDist;
        }
        else
        {
          // scale is 1 at complexity 1 and 0 at complexity 100, falling as 1/sqrt(complexity);
          // complexity 4 gives (0.5 - 0.1) / 0.9 ≈ 0.444.
          double scale = (1.0 / Math.Sqrt(complexity) - 0.1) * (1.0 / (1.0 - 0.1));
          // With Min 1.5 and Max 6, complexity 4 gives 4.5 * 0.444 + 1.5 = 3.5, complexity 1 gives
          // 6 and complexity 100 gives 1.5.
          double dist = ((MaxCalculationPtDist - MinCalculationPtDist)) * scale + MinCalculationPtDist;
          CalcPtDistTable[complexity] = dist;
        }
      }
      return CalcPtDistTable;
    }

  }

  public class AnalyzeFacesMgr
  {
    /// <summary>
    /// Keyed by view id string, and handed out live through ViewAnalyzeFacesPackageDict.
    /// </summary>
    Dictionary<string, AnalyzeFacesPackage> m_view_AnalyzeFacesPackage_Dict;

    public AnalyzeFacesMgr()
    {
      m_view_AnalyzeFacesPackage_Dict = new Dictionary<string, AnalyzeFacesPackage>();
    }

    /// <summary>
    /// Leaves the dictionary alone and queues an external event of type SetFaceMap that carries the
    /// view id and the face list.
    /// </summary>
    public void SetFaceMap(string viewId, IList<Reference> selectedFaces)
    {
      InsolationAnalysisModel rpiModel = Singleton<InsolationAnalysisModel>.GetInstance();

      rpiModel.ExternalEventMgr.Raise(ExternalEventTaskType.SetFaceMap,
        new object[] { viewId, selectedFaces });
    }

    /// <summary>
    /// Returns the package's own list object, not a copy, so changes made by the caller show up in
    /// the package; an unknown view id gives a new empty list.
    /// </summary>
    public IList<Reference> GetViewAnalyzeFaces(string viewId)
    {
      IList<Reference> RefList = new List<Reference>();
      if (m_view_AnalyzeFacesPackage_Dict.ContainsKey(viewId))
      {
        RefList = m_view_AnalyzeFacesPackage_Dict[viewId].AnalyzeFace_List;
      }
      return RefList;
    }

    /// <summary>
    /// Same lookup as GetViewAnalyzeFaces, but for the stored per-face average insolation values.
    /// </summary>
    public IList<double> GetViewAnalyzeFaceAverages(string viewId)
    {
      IList<double> ValueList = new List<double>();
      if (m_view_AnalyzeFacesPackage_Dict.ContainsKey(viewId))
      {
        ValueList = m_view_AnalyzeFacesPackage_Dict[viewId].AnalyzeFace_AverageInsolation;
      }
      return ValueList;
    }
    
    /// <summary>
    /// A face whose element id is in both lists counts as modified, because that check runs first.
    /// Only views where at least one face was reset or removed get a new list sent to
    /// UpdateLastSelectedFacesMap.
    /// </summary>
    public void UpdateAnalyzeFaces(IList<ElementId> deletedVisibleElementIds, IList<ElementId> modifiedVisibleElementIds)
    {
      InsolationAnalysisModel rpiModel = Singleton<InsolationAnalysisModel>.GetInstance();
      Dictionary<string, IList<Reference>> NewAFDict = new Dictionary<string, IList<Reference>>();

      foreach (KeyValuePair<string, AnalyzeFacesPackage> viewAFPair in m_view_AnalyzeFacesPackage_Dict)
      {
        bool bUpdate = false;
        // Working copy of the view's faces; removals go here so the index loop keeps reading the
        // unchanged package lists.
        IList<Reference> NewAFList = new List<Reference>();

        foreach (Reference af_ref in viewAFPair.Value.AnalyzeFace_List)
        {
          NewAFList.Add(af_ref);
        }

        // Walks the indices from the end and reads the element id list at the same index, so that
        // list must be at least as long as the face list.
        for (int nIndex = viewAFPair.Value.AnalyzeFace_List.Count - 1; nIndex >= 0; nIndex--)
        {
          Debug.WriteLine( "Index: " + nIndex);
          if (IsOneofElementIds(viewAFPair.Value.AnalyzeFace_ElementId_List[nIndex], modifiedVisibleElementIds))
          {
            Reference curFaceRef = viewAFPair.Value.AnalyzeFace_List[nIndex];
            #region Update face and reset analyze face

            Debug.WriteLine("Begin update face");
            // Marks the view as changed even though the face stays in NewAFList, so the view's
            // list is still sent on.
            bUpdate = true;
            //Re-center the calculation points for a face.
            rpiModel.CalculationPointMgr.ResetFaceCalculationNode(curFaceRef);

            Debug.WriteLine("End update face");

            #endregion
          }
          else if (IsOneofElementIds(viewAFPair.Value.AnalyzeFace_ElementId_List[nIndex], deletedVisibleElementIds))
          {
            #region Remove face selected in deleted element

            Debug.WriteLine("Begin delete face in deleted element");
            Reference curFaceRef = viewAFPair.Value.AnalyzeFace_List[nIndex];

            // List.Remove drops only the first entry equal to this reference.
            NewAFList.Remove(curFaceRef);

            rpiModel.CalculationPointMgr.RemoveFacesCalculationNode(curFaceRef);

            Debug.WriteLine(curFaceRef.GetHashCode());
            bUpdate = true;
            Debug.WriteLine("End delete face in deleted element");
            #endregion
          }
        }
        // Views with no reset or removed face are left out, so no update call is made for them.
        if (bUpdate)
          NewAFDict[viewAFPair.Key] = NewAFList;
      }

      // Updates are sent only after the enumeration of the view dictionary has finished.
      foreach (KeyValuePair<string, IList<Reference>> newViewAF in NewAFDict)
      {
        rpiModel.UIMemoryModelMgr.UpdateLastSelectedFacesMap(newViewAF.Key, newViewAF.Value);
      }
    }

    #region Get & Set Methods

    public Dictionary<string, AnalyzeFacesPackage> ViewAnalyzeFacesPackageDict
    {
      get
      {
        return m_view_AnalyzeFacesPackage_Dict;
      }
    }

    #endregion

    #region Private Methods
    /// <summary>
    /// Linear search that compares each ElementId's IntegerValue with the stored int id; an empty
    /// list gives false.
    /// </summary>
    bool IsOneofElementIds(int nElementId, IList<ElementId> ElementIdList)
    {
      bool bOneofElementIds = false;
      foreach (ElementId elementId in ElementIdList)
      {
        if (elementId.IntegerValue == nElementId)
        {
          bOneofElementIds = true;
          break;
        }
      }

      return bOneofElementIds;
    }

    /// <summary>
    /// A reference counts as valid only when its element is found in the analysis view's document,
    /// resolves to a Face, and that face returns a bounding box; any exception on the way gives
    /// false.
    /// </summary>
    bool IsReferenceValid(Reference reference)
    {
      bool isValid = false;

      try
      {
        AnalysisPackage pi = Singleton<InsolationAnalysisModel>.GetInstance().AnalysisPackage;
        ElementId eid = reference.ElementId;
        Element e = pi.View.Document.GetElement(eid);

        if (e != null && null != e.GetGeometryObjectFromReference(reference))
        {
          Face f = e.GetGeometryObjectFromReference(reference) as Autodesk.Revit.DB.Face;

          if (null != f)
          {
                          BoundingBoxUV bbUV = f.GetBoundingBox();  //can't remove, because it;s only to test if the BoundingBoxUV exist.
                          isValid = true;
                        }
        }
      }
      catch
      {
        // eat the exception. Now this is a frequent occurance.
      }

      return isValid;
    }

    #endregion
  }
}
