precision mediump float;

uniform vec4 Parameters[1];
uniform sampler2D Texture0;

varying vec4 color;
varying vec2 texCoord;

void main()
{
    gl_FragColor = texture2D(Texture0, texCoord) * color * Parameters[0];
}
