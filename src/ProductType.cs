// What a store product delivers.
public enum ProductType
{
	Crystal,
	Gold,
}
