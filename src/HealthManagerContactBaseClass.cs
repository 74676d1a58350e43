/// <summary>
/// What a contact does to the unit it touches.
/// </summary>
public class HealthManagerContactBaseClass {
	public class ContactInfo {
		public float ContactPower;
	}
}
