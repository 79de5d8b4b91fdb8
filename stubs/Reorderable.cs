// Stand-in for the Reorderable inspector attribute: no effect here.
public class ReorderableAttribute : System.Attribute
{
}
