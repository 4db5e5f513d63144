using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Rendering;
/// <summary>
/// Image whose stencil test is NotEqual, so it draws only where the enclosing masks did not write,
/// giving an inverted mask.
/// </summary>
public class RevertMask : Image
{
    public override Material GetModifiedMaterial(Material baseMaterial)
    {
        var toUse = baseMaterial;

        if (m_ShouldRecalculateStencil)
        {
            var rootCanvas = MaskUtilities.FindRootSortOverrideCanvas(transform);
            // Unmaskable images get depth 0 and skip the stencil material below.
            m_StencilValue = maskable ? MaskUtilities.GetStencilDepth(transform, rootCanvas) : 0;
            m_ShouldRecalculateStencil = false;
        }

        // if we have a Mask component then it will
        // generate the mask material. This is an optimisation
        // it adds some coupling between components though :(
        Mask maskComponent = GetComponent<Mask>();
        if (m_StencilValue > 0 && maskComponent == null)
        {
            // Reference and read mask are (1 << depth) - 1, e.g. depth 2 gives 3.
            var maskMaterial = StencilMaterial.Add(toUse, (1 << m_StencilValue) - 1, StencilOp.Keep, CompareFunction.NotEqual, ColorWriteMask.All, (1 << m_StencilValue) - 1, 0);
            // StencilMaterial is reference-counted, so the old material is released before being
            // replaced.
            StencilMaterial.Remove(m_MaskMaterial);
            m_MaskMaterial = maskMaterial;
            toUse = m_MaskMaterial;
        }
        return toUse;
    }

}
