/*
 * None of the four explicit values is zero, so a default instance matches no member.
 */
namespace EPservis {
	public enum RychlostComuIbis {
		r57000 = 16,
		r9600 = 96,
		r1200 = 768,
		nenastaveno = 17
	}
}
