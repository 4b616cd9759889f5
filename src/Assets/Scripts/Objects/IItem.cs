// An object that is picked up rather than repaired: it has no header or info text (Building.GetHeader, iUI).
public interface IItem {
}
