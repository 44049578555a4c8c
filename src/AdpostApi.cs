/*
 * Plain data classes with auto-properties and no logic. A user record holds an array of image
 * records and one showroom address record, which are the only links between the three types. Unset
 * reference properties stay null, and flags and ids default to false and 0.
 */
namespace Obsalin;

public class OlxUserData
{
  public string? about { get; set; }
  
  public bool anonymous { get; set; }
  
  public bool has_phone { get; set; }
  
  public int id { get; set; }
  
  public OlxUserImages[]? images { get; set; }
  
  public bool is_banned { get; set; }
  
  public bool is_business { get; set; }
  
  public bool is_phone_visible { get; set; }
  
  public string? lang { get; set; }
  
  /// <summary>
  /// Typed as object, so any value fits here, and readers must check its runtime type before use.
  /// </summary>
  public object? locations { get; set; }
  
  public string? name { get; set; }
  
  public bool name_provided { get; set; }
  
  public string? phone { get; set; }
  
  public OlxShowroomAddress? showroom_address { get; set; }
  
  public string? verification_status { get; set; }
}

public class OlxUserImages
{
  public string? external_id { get; set; }
  
  public int height { get; set; }
  
  public long id { get; set; }
  
  public string? url { get; set; }
}

public class OlxShowroomAddress
{
  public string? Pincode { get; set; }
  
  public string? addressLine1 { get; set; }
  
  public string? addressLine2 { get; set; }
  
  public string? locality { get; set; }
  
  public string? city { get; set; }
  
  public string? state { get; set; }
  
  /// <summary>
  /// Coordinates are stored as strings, so callers must parse them before doing any arithmetic.
  /// </summary>
  public string? latitude { get; set; }
  
  public string? longitude { get; set; }
}
