// Tile vertex shader without texture (placeholder): the vertex takes its height from the
// m_height attribute and keeps its colour.
attribute float m_height;
void main()
{
	vec4 v = gl_Vertex;
	v.z = m_height;
	gl_FrontColor = gl_Color;
	gl_Position = gl_ModelViewProjectionMatrix * v;
}
