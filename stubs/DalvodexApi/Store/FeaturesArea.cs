// Stand-in for the Dalvodex API server: the per-client feature switches (VmtmFeatureOwnerDepot).
using Dalvodex.Api.Entity.Common.Models.Entities.Settings;
using Dalvodex.Api.Entity.Common.Models.Entities.Settings.DTO;

namespace Dalvodex.Stubs.Api.Store;

/// <summary>A feature that can be switched per client.</summary>
public class FeatureDef
{
    public long Fte_Id { get; set; }
    public string Name { get; set; }
}

/// <summary>A feature's value at one site (owner-depot).</summary>
public class FeatureValue
{
    public long Fod_Id { get; set; }
    public long Fte_Id { get; set; }
    public long Odp_Id { get; set; }
    /// <summary>"Y" or "N".</summary>
    public string Value { get; set; }
    public string ModifiedBy { get; set; }
    public DateTime? ModifiedOn { get; set; }
}

public class FeaturesArea : Area
{
    public List<FeatureDef> Catalog { get; set; } = new List<FeatureDef>();
    public List<FeatureValue> Values { get; set; } = new List<FeatureValue>();

    /// <summary>Whether a feature is on at a site (for the areas that act on it, e.g. IMEI serials).</summary>
    public bool IsOn(long odpId, long fteId) => Values.Any(v => v.Odp_Id == odpId && v.Fte_Id == fteId && v.Value == "Y");

    /// <summary>GetAllSettingsByClient: the features of the node's depot and owner.</summary>
    public List<VmtmFeatureOwnerDepot> ForClient(TmtSettingsDto q)
    {
        CheckNode(q.NodeName);
        var site = Store.Security.FindSite(q.NodeName, q.DepotId, q.OwnerId)
            ?? throw new Refusal(400, $"El propietario {q.OwnerId} no existe en el almacén {q.DepotId}");
        return Values.Where(v => v.Odp_Id == site.OdpId).OrderBy(v => v.Fod_Id).Select(Row).ToList();
    }

    /// <summary>UpdateFeatureByClient: stores the new value and answers the row as it now stands.</summary>
    public VmtmFeatureOwnerDepot Update(UpdateFeatureDto q)
    {
        var site = Store.Security.FindSite(q.Odp_id);
        if (site == null || !Same(site.Node, q.NodeName))
            throw new Refusal(400, $"El cliente {q.Odp_id} no existe en el nodo {q.NodeName}");
        var value = Values.FirstOrDefault(v => v.Odp_Id == q.Odp_id && v.Fte_Id == q.Fte_id)
            ?? throw new Refusal(400, $"La característica {q.Fte_id} no existe para el cliente {site.OwnerName}");
        var newValue = q.Value?.Trim().ToUpperInvariant();
        if (newValue != "Y" && newValue != "N")
            throw new Refusal(400, "El valor debe ser Y o N");
        value.Value = newValue;
        value.ModifiedBy = q.UserName;
        value.ModifiedOn = Store.Now;
        return Row(value);
    }

    VmtmFeatureOwnerDepot Row(FeatureValue v) => new VmtmFeatureOwnerDepot
    {
        Fod_Id = v.Fod_Id,
        Fte_Id = v.Fte_Id,
        Odp_Id = v.Odp_Id,
        UserName = Catalog.FirstOrDefault(f => f.Fte_Id == v.Fte_Id)?.Name,
        Value = v.Value,
        ValueBool = v.Value == "Y",
    };
}
