using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace CellularDataSetup {
  /// <summary>
  /// This class represents a wireless service provider, identified by its name
  /// and the kind of activation it supports.
  /// </summary>
  public class ServiceProvider {

    private string _name;
    private ActivationType _activationtype;

    // List of service plans.
    public List<ServicePlan> Plans;

    #region Public Methods
    /// <summary>
    /// This type indicates which kind of activation the provider supports.
    /// </summary>
    public enum ActivationType { None, Verizon };

    /// <summary>
    /// Initializes a new instance of this class accepting parameters of
    /// Name and ActivationType.
    /// <param name="name">The Name of the Service Provider.</param>
    /// <param name="activation">The Activation of the Service Provider.</param>
    /// </summary>
    public ServiceProvider(string name, ActivationType activation) {
      // A null name becomes "unknown", so Name starts non-null from either constructor.
      if (name == null) {
        Name = "unknown";
      } else {
        Name = name;
      }
      this.Activation = activation;
    }

    /// <summary>
    /// Initializes a new instance of this class with no parameters.
    /// </summary>
    public ServiceProvider() {
      Name = "unknown";
      this.Activation = ActivationType.None;
    }

    /// <summary>
    /// The Name of the Service Provider.
    /// </summary>
    public string Name {
      get {
        return _name;
      }
      set {
        _name = value;
      }
    }

    /// <summary>
    /// The Activation of the Service Provider.
    /// </summary>
    [DefaultValue(ActivationType.None)]
    public ActivationType Activation {
      get {
        return _activationtype;
      }
      set {
        _activationtype = value;
      }
    }

    // Returns the provider's Name.
    public override string ToString() {
      return Name;
    }

    #endregion
  }

  /// <summary>
  /// Custom comparison class used in sorting service providers by name.
  /// </summary>
  class ServiceProviderNameComparer : IComparer<ServiceProvider> {

    /// <summary>
    /// Throws if either provider or its Name is null; the setter allows Name to be set to null
    /// later.
    /// </summary>
    public int Compare(ServiceProvider a, ServiceProvider b) {
      return a.Name.CompareTo(b.Name);
    }
  }
}
