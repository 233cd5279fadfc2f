/*
 * Each setter returns a copy of the material, made with `with`, in which one property is replaced
 * and reference and renderHint are cleared through clearOutReference. A value that
 * SetterUtils.isNotPositive rejects (zero, negative or NaN in default units) returns the model
 * unchanged, including its reference. For the nullable setters, null passes that check, so it is
 * stored and clears the property. The input model is never modified.
 */
using ixtaro.numerics;
using ixsavo.model.design;


namespace ixsavo.common.dao;

internal static class MaterialSetters
{
  /// <summary>
  /// Passing 0 here, for example, returns the same model with its reference intact.
  /// </summary>
  public static material_model setElasticModulus(material_model model,
    value_with_units value)
  {
    if (SetterUtils.isNotPositive(value))
    {
      return model;
    }

    return clearOutReference(model with
    {
      elasticModulus = value
    });
  }


  public static material_model setShearModulus(material_model model,
    value_with_units? value)
  {
    if (SetterUtils.isNotPositive(value))
    {
      return model;
    }

    return clearOutReference(model with
    {
      shearModulus = value
    });
  }


  public static material_model setWeightDensity(material_model model,
    value_with_units value)
  {
    if (SetterUtils.isNotPositive(value))
    {
      return model;
    }

    return clearOutReference(model with
    {
      weightDensity = value
    });
  }


  public static material_model setBendingStrength(material_model model,
    value_with_units? value)
  {
    if (SetterUtils.isNotPositive(value))
    {
      return model;
    }

    return clearOutReference(model with
    {
      bendingStrength = value
    });
  }


  public static material_model setNegativeBendingStrength(material_model model,
    value_with_units? value)
  {
    if (SetterUtils.isNotPositive(value))
    {
      return model;
    }

    return clearOutReference(model with
    {
      negativeBendingStrength = value
    });
  }


  public static material_model setShearStrength(material_model model,
    value_with_units? value)
  {
    if (SetterUtils.isNotPositive(value))
    {
      return model;
    }

    return clearOutReference(model with
    {
      shearStrength = value
    });
  }


  public static material_model setYieldStrength(material_model model,
    value_with_units? value)
  {
    if (SetterUtils.isNotPositive(value))
    {
      return model;
    }

    return clearOutReference(model with
    {
      yieldStrength = value
    });
  }


  public static material_model setMinimumTensileStrength(material_model model,
    value_with_units? value)
  {
    if (SetterUtils.isNotPositive(value))
    {
      return model;
    }

    return clearOutReference(model with
    {
      minimumTensileStrength = value
    });
  }

  /// <summary>
  /// Any edited material drops its reference and renderHint.
  /// </summary>
  private static material_model clearOutReference(material_model model)
  {
    return model with
    {
      reference = null,
      renderHint = null
    };
  }
}
