precision mediump float;

uniform sampler2D Texture0;

varying vec4 vColor;
varying vec2 vTexCoord;

void main()
{
    gl_FragColor = texture2D(Texture0, vTexCoord) * vColor;
}
